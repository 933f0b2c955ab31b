using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using UnityEngine;

/// <summary>
/// The game overview, the verification and the controls tutorial, shown one after another by the menu manager (for a
/// new profile, those not yet done; from the binder, the one tutorial), then back to setup.
/// </summary>
public class UnlockState : SceneState
{
	public List<MenuManager.ScreenType> Screens = new List<MenuManager.ScreenType>();

	/// <summary>
	/// The screens for the binder's tutorial, or with null those a new profile has still to go through. The overview
	/// from the binder is watched afresh.
	/// </summary>
	public void SetTutorial(string missionID)
	{
		ProgressionManager progress = ProgressionManager.Instance;
		Screens.Clear();
		progress.WatchedOverview &= missionID != MissionManager.GAME_OVERVIEW_MISSION_ID;
		if (missionID == null ? !progress.WatchedOverview : missionID == MissionManager.GAME_OVERVIEW_MISSION_ID)
		{
			Screens.Add(MenuManager.ScreenType.LearnMore);
		}
		if (missionID == null && !progress.Verified)
		{
			Screens.Add(MenuManager.ScreenType.Verification);
		}
		if (missionID == null ? !progress.TutorialDone : missionID == MissionManager.CONTROLS_TUTORIAL_MISSION_ID)
		{
			Screens.Add(MenuManager.ScreenType.ControlsTutorialIntro);
		}
	}

	public override void EnterState()
	{
		Next();
	}

	/// <summary>
	/// Shows the next screen, or goes on to setup after the last.
	/// </summary>
	public void Next()
	{
		if (Screens.Count == 0)
		{
			SceneManager.Instance.EnterSetupState();
			return;
		}
		MenuManager.ScreenType screen = Screens[0];
		Screens.RemoveAt(0);
		MenuManager.Instance.TransitionToScreen(screen, MenuManager.TransitionType.Swap, null);
	}

	public override void ExitState()
	{
		if (MenuManager.Instance.CurrentScreen != null)
		{
			MenuManager.Instance.CurrentScreen.LeaveScreen(null, true);
		}
		KTInputManager.Instance.RootSelectable = null;
	}

	/// <summary>
	/// The Unlock screens' layouts: the overview (its watch cell first in VR, second after Skip otherwise), the keypad
	/// (digits 1-9, 0 and Clear between, Submit at 14; code 241), the tutorial's intro, two bombs and end.
	/// </summary>
	public static void AddScreenPrefabs(Dictionary<MenuManager.ScreenType, MenuScreen> prefabs)
	{
		bool vr = Assets.Scripts.Platform.AbstractPlatformUtil.Instance.IsVRMode();
		MenuScreen learnMore = vr ? UnlockScreen.Create<LearnMoreScreen>(1, "Watch") : UnlockScreen.Create<LearnMoreScreen>(2, "Skip", "Watch");
		learnMore.gameObject.AddComponent(vr ? typeof(LearnMoreScreenVR) : typeof(LearnMoreScreenNonVR));
		prefabs[MenuManager.ScreenType.LearnMore] = learnMore;
		VerificationScreen verification = UnlockScreen.Create<VerificationScreen>(3, "1", "2", "3", "4", "5", "6", "7", "8", "9", null, "0", "Clear", null, null, "Submit");
		verification.Code = "241";
		prefabs[MenuManager.ScreenType.Verification] = verification;
		prefabs[MenuManager.ScreenType.ControlsTutorialIntro] = UnlockScreen.Create<ControlsTutorialIntro>(1, "Begin");
		ControlsTutorialScreen tutorial = UnlockScreen.Create<ControlsTutorialScreen>(2, "Bomb1", "Bomb2");
		tutorial.Bomb1 = TutorialBomb(tutorial, 0, "WireSet", 4);
		tutorial.Bomb1.GetComponentInChildren<TutorialWireSetComponent>(true).wires.AddRange(tutorial.Bomb1.GetComponentInChildren<TutorialWireSetComponent>(true).GetComponent<Selectable>().Children);
		tutorial.Bomb2 = TutorialBomb(tutorial, 1, "Button", 1);
		tutorial.Bomb2.GetComponentInChildren<TutorialButtonComponent>(true).button = tutorial.Bomb2.GetComponentInChildren<TutorialButtonComponent>(true).GetComponent<Selectable>().Children[0];
		prefabs[MenuManager.ScreenType.ControlsTutorial] = tutorial;
		prefabs[MenuManager.ScreenType.ControlsTutorialComplete] = UnlockScreen.Create<ControlsTutorialComplete>(1, "Continue");
	}

	/// <summary>
	/// A bomb of the tutorial: a holdable whose one module has the given number of cells.
	/// </summary>
	protected static GameObject TutorialBomb(ControlsTutorialScreen screen, int index, string module, int cells)
	{
		Selectable bomb = screen.GetComponent<Selectable>().Children[index];
		bomb.gameObject.AddComponent<FloatingHoldable>();
		Selectable component = Layout.Child<Selectable>(bomb.gameObject, module);
		component.gameObject.AddComponent(module == "Button" ? typeof(TutorialButtonComponent) : typeof(TutorialWireSetComponent));
		component.Children = new Selectable[cells];
		component.ChildRowLength = cells;
		for (int i = 0; i < cells; i++)
		{
			component.Children[i] = Layout.Child<Selectable>(component.gameObject, module + i);
		}
		component.Init();
		bomb.Children = new[] { component };
		bomb.Init();
		return bomb.gameObject;
	}
}
