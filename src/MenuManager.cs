using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the menu screens as a stack: each screen is made once from its layout, and kept hidden while not shown.
/// </summary>
public class MenuManager : MonoBehaviour
{
	public enum ScreenType
	{
		ModManagerLoadingScreen,
		ModWarningScreen,
		ModManagerManualInstructionScreen,
		ModManagerMainMenu,
		ModDetail,
		SteamWorkshopCategorySelect,
		SteamWorkshopBrowser,
		ManageInstalledMods,
		ModLoadingScreen,
		SteamWorkshopChildItemsPopup,
		ModManagerErrorScreen,
		LearnMore,
		Verification,
		ControlsTutorialIntro,
		ControlsTutorial,
		ControlsTutorialComplete
	}

	public enum TransitionType
	{
		/// <summary>The current screen is dropped for the new one.</summary>
		Swap,
		/// <summary>The current screen is kept under the new one, to come back to.</summary>
		PushAndReplace
	}

	public static MenuManager Instance { get; protected set; }

	/// <summary>
	/// The layout each screen type is made from.
	/// </summary>
	public Dictionary<ScreenType, MenuScreen> ScreenPrefabs = new Dictionary<ScreenType, MenuScreen>();

	protected Dictionary<ScreenType, MenuScreen> loadedScreens = new Dictionary<ScreenType, MenuScreen>();
	protected List<MenuScreen> screenStack = new List<MenuScreen>();

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MenuManager));

	private void Awake()
	{
		Instance = this;
	}

	public MenuScreen CurrentScreen
	{
		get { return screenStack.Count > 0 ? screenStack[screenStack.Count - 1] : null; }
	}

	public MenuScreen LoadScreen(ScreenType screenType)
	{
		MenuScreen screen;
		if (!loadedScreens.TryGetValue(screenType, out screen) || screen == null)
		{
			screen = Instantiate(ScreenPrefabs[screenType], transform);
			screen.gameObject.SetActive(false);
			loadedScreens[screenType] = screen;
		}
		return screen;
	}

	public void TransitionToScreen(ScreenType screenType, TransitionType transitionType, Action onComplete)
	{
		logger.InfoFormat("TransitionToScreen {0} ({1})", screenType, transitionType);
		MenuScreen screen = LoadScreen(screenType);
		MenuScreen current = CurrentScreen;
		if (current != null)
		{
			HideScreen(current);
			if (transitionType == TransitionType.Swap)
			{
				screenStack.Remove(current);
			}
		}
		screenStack.Remove(screen);
		screenStack.Add(screen);
		screen.gameObject.SetActive(true);
		StartCoroutine(CompleteTransition(screen, onComplete));
	}

	/// <summary>
	/// A transition completes after the call that started it: only then does the new screen take the input and enter.
	/// </summary>
	protected IEnumerator CompleteTransition(MenuScreen screen, Action onComplete)
	{
		yield return null;
		screen.SetupSelection();
		screen.EnterScreenComplete();
		if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// Goes back to the screen under the current one.
	/// </summary>
	public void PopScreen(Action onComplete)
	{
		MenuScreen current = CurrentScreen;
		if (current != null)
		{
			HideScreen(current);
			screenStack.Remove(current);
		}
		if (CurrentScreen != null)
		{
			// The screen is shown again as it was left, not entered anew.
			CurrentScreen.gameObject.SetActive(true);
			CurrentScreen.SetupSelection();
		}
		if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// Takes the screen off the stack once it has left.
	/// </summary>
	public void RemoveScreen(MenuScreen screen)
	{
		screenStack.Remove(screen);
	}

	protected void HideScreen(MenuScreen screen)
	{
		screen.ReleaseSelection();
		screen.gameObject.SetActive(false);
	}
}
