/*
 * Coordinates a manual viewer with two views, a thumbnail grid and large pages, with only one
 * active at a time. ChangeView records the view and hands the current page across: showing the
 * grid selects the large view's primary page, and showing large pages opens the grid's current
 * page. It also toggles the help overlay with animations. It hides the help HUD while the loading
 * overlay is up, through events subscribed in Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using Events;
using UnityEngine;

public class InteractiveManual : MonoBehaviour
{
	public enum ViewEnum
	{
		GridView,
		LargePages
	}

	public InteractiveManualGridView GridView;

	public InteractiveManualLargePageView LargePageView;

	public List<Material> ManualPageMaterialsPC;

	public List<Material> ManualPageMaterialsPS4;

	public HelpOverlay HelpOverlay;

	public HelpHUD HelpHUD;

	public SelectableManager SelectableManager;

	/// <summary>
	/// Returns the PC list in every case.
	/// </summary>
	public List<Material> ManualPageMaterials
	{
		get
		{
			return ManualPageMaterialsPC;
		}
	}

	public ViewEnum CurrentView { get; protected set; }

	protected void Awake()
	{
		GridView.SetParentManual(this);
		LargePageView.SetParentManual(this);
		LargePageView.gameObject.SetActive(true);
		GridView.gameObject.SetActive(true);
		HelpOverlay.gameObject.SetActive(false);
		// The overlay starts hidden. Its two-page objects are set once, from whether the large
		// view supports side-by-side pages.
		HelpOverlay.SetTwoPageViewObjects(LargePageView.IsSideBySideViewSupported);
	}

	protected void Start()
	{
		ChangeView(ViewEnum.GridView);
		LoadingOverlay.Instance.OnLoadingOverlayEnabled += OnLoadingOverlayEnabled;
		LoadingOverlay.Instance.OnLoadingOverlayDisabled += OnLoadingOverlayDisabled;
	}

	protected void OnDestroy()
	{
		LoadingOverlay.Instance.OnLoadingOverlayEnabled -= OnLoadingOverlayEnabled;
		LoadingOverlay.Instance.OnLoadingOverlayDisabled -= OnLoadingOverlayDisabled;
	}

	public void Reset()
	{
		GridView.Reset();
		LargePageView.Reset();
		HelpOverlay.gameObject.SetActive(false);
		ChangeView(ViewEnum.GridView);
	}

	protected void SetPage(Renderer pageRenderer, int index)
	{
		// Indices outside the list, negative or past the last page, hide the renderer instead of
		// throwing.
		if(index < 0 || index >= ManualPageMaterials.Count)
		{
			pageRenderer.enabled = false;
			return;
		}
		pageRenderer.enabled = true;
		pageRenderer.sharedMaterial = ManualPageMaterials[index];
	}

	public void ChangeView(ViewEnum view)
	{
		CurrentView = view;
		switch(CurrentView)
		{
		case ViewEnum.GridView:
			ShowGridView();
			break;
		case ViewEnum.LargePages:
			ShowLargeManualPages();
			break;
		}
	}

	protected void ShowGridView()
	{
		LargePageView.gameObject.SetActive(false);
		GridView.gameObject.SetActive(true);
		// Selecting the thumbnail of the page last shown large keeps the grid in step when the
		// user returns to it.
		GridView.SelectThumbnail(LargePageView.GetPrimaryPageIndex());
		Assets.Scripts.Menu.Animations.MenuAnimationHelper.CancelAndAnimateIn(GridView.gameObject);
	}

	protected void ShowLargeManualPages()
	{
		GridView.gameObject.SetActive(false);
		LargePageView.gameObject.SetActive(true);
		LargePageView.ShowPage(GridView.CurrentPageIndex);
		LargePageView.PanToRememberedOffset();
		Assets.Scripts.Menu.Animations.MenuAnimationHelper.CancelAndAnimateIn(LargePageView.gameObject);
	}

	public void ToggleHelpOverlay()
	{
		// Any running overlay animation is finished first, and only then is the active state
		// tested to choose in or out.
		Assets.Scripts.Menu.Animations.MenuAnimationHelper.CancelAndCompleteAnimations(HelpOverlay.gameObject);
		if(!IsHelpOverlayEnabled())
		{
			HelpOverlay.gameObject.SetActive(true);
			Assets.Scripts.Menu.Animations.MenuAnimationHelper.CancelAndAnimateIn(HelpOverlay.gameObject);
		}
		else
		{
			// The overlay is deactivated only when the out animation completes, so it stays
			// visible while animating.
			Assets.Scripts.Menu.Animations.MenuAnimationHelper.CancelAndAnimateOut(HelpOverlay.gameObject, delegate
			{
				HelpOverlay.gameObject.SetActive(false);
			});
		}
	}

	public bool IsHelpOverlayEnabled()
	{
		// Still true during the out animation, until its completion callback runs.
		return HelpOverlay.gameObject.activeSelf;
	}

	protected void OnLoadingOverlayEnabled()
	{
		HelpHUD.gameObject.SetActive(false);
	}

	protected void OnLoadingOverlayDisabled()
	{
		HelpHUD.gameObject.SetActive(true);
	}
}
