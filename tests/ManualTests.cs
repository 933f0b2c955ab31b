/*
 * Drives the standalone interactive manual with the virtual gamepad. Open points the mods folder
 * into the per-test data folder, starts the game with the manual option and switches to the
 * gamepad. It then runs a frame and finds the manual. The tests cover the thumbnail grid's shape
 * for each resolution and mod state, scrolling, the large page view and its return to the grid,
 * the help overlay and HUD, and the mod manual button.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ManualTests : IDisposable
{
	private readonly TestGame.DataFolder data = new TestGame.DataFolder();

	public void Dispose()
	{
		data.Dispose();
	}

	private InteractiveManual Open()
	{
		// Mods are looked for inside this test's own data folder.
		ModManager.MOD_PATH = data.Path + "/mods";
		TestGame.Start(GameStart.StandaloneManualOption);
		TestGame.UseGamepad();
		// One frame lets the manual build its grid before it is searched for.
		Player.Frame();
		return UnityEngine.Object.FindObjectOfType<InteractiveManual>();
	}

	private static Selectable Grid(InteractiveManual manual)
	{
		return manual.GridView.GetComponent<Selectable>();
	}

	private static Selectable Current(InteractiveManual manual)
	{
		return manual.SelectableManager.GetCurrentSelectable();
	}

	[Fact]
	public void TheStartOptionOpensTheManualAloneOnAGridOf23Pages()
	{
		InteractiveManual manual = Open();
		Assert.Null(UnityEngine.Object.FindObjectOfType<TitleScreen>());
		Assert.Equal(InteractiveManual.ViewEnum.GridView, manual.CurrentView);
		Selectable[] cells = Grid(manual).Children;
		// At the default resolution the grid has 6 cells per row for the 23 pages.
		Assert.Equal(6, Grid(manual).ChildRowLength);
		Assert.Equal(23, cells.Count(c => c != null));
		Assert.Same(cells[0], Current(manual));
		Assert.Equal("Introduction 1", manual.GridView.PageNameLabel.text);
		Assert.False(manual.GridView.ModManualWarning.activeSelf);
	}

	[Theory]
	[InlineData(1680, 1050, true, 6, 30)]
	[InlineData(1024, 768, false, 5, 25)]
	[InlineData(1440, 960, true, 5, 30)]
	public void RowsFollowTheAspectRatioAndModsAddARowWithTheButtonInItsSecondToLastCell(int width, int height, bool mods, int rowLength, int cells)
	{
		InteractiveManual manual = Open();
		Screen.SetResolution(width, height, true);
		if(mods)
		{
			ModManager.Instance.EnableMods();
		}
		Player.Frame();
		Selectable grid = Grid(manual);
		Assert.Equal(rowLength, grid.ChildRowLength);
		Assert.Equal(cells, grid.Children.Length);
		Assert.Equal(mods, grid.Children.Contains(manual.GridView.ModManualButton));
		Assert.Equal(mods, manual.GridView.ModManualWarning.activeSelf);
		if(mods)
		{
			Assert.Equal("Mods are enabled: their pages are in the mod manual.", manual.GridView.ModManualWarning.GetComponent<TMPro.TextMeshPro>().text);
			// With 6 per row the button sits at (4, 4): second-to-last column, last row.
			Assert.Equal(rowLength - 2, manual.GridView.ModManualButton.x);
			Assert.Equal(cells / rowLength - 1, manual.GridView.ModManualButton.y);
		}
		// Integer division places page 22 in row 3 when rows hold 6 and in row 4 when rows hold 5.
		Assert.Equal(22 / rowLength, grid.Children[22].GetComponent<ManualPageThumbnail>().RowIndex);
	}

	[Fact]
	public void MovingDownScrollsTwoRowsIntoViewAndTheNameFollows()
	{
		InteractiveManual manual = Open();
		Transform container = manual.GridView.ThumbnailsParent.transform.GetChild(0);
		// With 6 per row, Down from page 0 goes to page 6, "Module 4", and the container doesn't
		// scroll yet.
		TestGame.Press(a => a.ChangeSelectionDown);
		Assert.Equal("Module 4", manual.GridView.PageNameLabel.text);
		Assert.Equal(0f, container.localPosition.y);
		TestGame.Press(a => a.ChangeSelectionDown);
		// The second Down reaches page 12, "Module 10", and over ten frames the container scrolls
		// up by 0.264.
		Assert.Equal("Module 10", manual.GridView.PageNameLabel.text);
		Assert.Equal(12, manual.GridView.CurrentPageIndex);
		Player.RunFrames(10);
		Assert.Equal(0.264f, container.localPosition.y, 3);
		TestGame.Press(a => a.ChangeSelectionUp);
		TestGame.Press(a => a.ChangeSelectionUp);
		Player.RunFrames(10);
		Assert.Equal(0f, container.localPosition.y, 3);
	}

	[Theory]
	[InlineData(1920, 1080, true)]
	[InlineData(1024, 768, false)]
	public void SelectOpensTheLargeViewOnThatPageAndDeselectReturnsOnThePageShown(int width, int height, bool sideBySide)
	{
		InteractiveManual manual = Open();
		Screen.SetResolution(width, height, true);
		Player.Frame();
		InteractiveManualLargePageView view = manual.LargePageView;
		TestGame.Press(a => a.ChangeSelectionRight);
		// Right then Select opens the large view with page 1 on the left.
		TestGame.Press(a => a.Select);
		Assert.Equal(InteractiveManual.ViewEnum.LargePages, manual.CurrentView);
		Assert.False(manual.GridView.gameObject.activeSelf);
		Assert.Same(manual.ManualPageMaterials[1], view.LeftPage.sharedMaterial);
		// Only 1920x1080 supports side-by-side pages, where the right page is also shown.
		Assert.Equal(sideBySide, view.RightPage.enabled);
		TestGame.Press(a => a.ChangeSelectionRight);
		// Right moves two pages side by side (1 to 3) and one page otherwise (1 to 2).
		int page = sideBySide ? 3 : 2;
		Assert.Equal(page, view.GetPrimaryPageIndex());
		Assert.Same(manual.ManualPageMaterials[page], view.LeftPage.sharedMaterial);
		((Assets.Scripts.AutomatedTesting.KTVirtualGamepadDevice)KTInputManager.CurrentDevice).DoAction(KTInputManager.Instance.Actions.RotateRight, true);
		Player.RunFrames(30);
		float panned = view.Pages.localPosition.x;
		Assert.True(panned < 0f);
		TestGame.Press(a => a.Deselect);
		Assert.Equal(InteractiveManual.ViewEnum.GridView, manual.CurrentView);
		Assert.Equal(manual.GridView.PageNames[page], manual.GridView.PageNameLabel.text);
		// The grid comes back with the thumbnail of the page that was shown selected.
		Assert.Equal(page, Current(manual).GetComponent<ManualPageThumbnail>().Index);
		TestGame.Press(a => a.Select);
		// Opening the large view again keeps the earlier pan.
		Assert.Equal(panned, view.Pages.localPosition.x);
	}

	[Fact]
	public void HelpTogglesTheOverlayAndTheHudHidesWhileLoading()
	{
		InteractiveManual manual = Open();
		HelpOverlay overlay = manual.HelpOverlay;
		Assert.False(overlay.gameObject.activeSelf);
		TestGame.Press(a => a.Help);
		Assert.True(manual.IsHelpOverlayEnabled());
		Assert.True(overlay.GamepadObjectsSandalone[0].activeSelf);
		Assert.False(overlay.KeyboardSandalone[0].activeSelf);
		// The two-page hint is shown only when side-by-side view is supported.
		Assert.Equal(manual.LargePageView.IsSideBySideViewSupported, overlay.TwoPageViewObjectsStandalone[0].activeSelf);
		TestGame.Press(a => a.Help);
		// Just after the second press the overlay still counts as enabled; it turns off within ten
		// frames.
		Assert.True(manual.IsHelpOverlayEnabled());
		Player.RunFrames(10);
		Assert.False(manual.IsHelpOverlayEnabled());
		LoadingOverlay.Instance.Show();
		// The help HUD hides while the loading overlay is shown and comes back when it is hidden.
		Assert.False(manual.HelpHUD.gameObject.activeSelf);
		LoadingOverlay.Instance.Hide();
		Assert.True(manual.HelpHUD.gameObject.activeSelf);
	}

	[Fact]
	public void TheModManualButtonOpensTheModManualFolder()
	{
		InteractiveManual manual = Open();
		ModManager.Instance.EnableMods();
		for(int i = 0; i < 4; i++)
		{
			// Four rows down from the first cell reaches the last row, which holds the mod manual
			// button.
			TestGame.Press(a => a.ChangeSelectionDown);
		}
		Assert.Same(manual.GridView.ModManualButton, Current(manual));
		TestGame.Press(a => a.Select);
		// Selecting the button logs an OpenURL to the Manual folder under the persistent data
		// path.
		Assert.Contains("OpenURL: file://" + Application.persistentDataPath + "/Manual", string.Join("\n", TestGame.Log));
	}
}
