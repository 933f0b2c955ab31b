/*
 * Builds the interactive manual's object tree in code. Manual creates the root with the manual
 * component, its own selectable manager and input, and names 23 pages. It hands that name list to
 * GridView, so grid labels and both material lists share one page order. The grid, the large
 * two-page view, the help overlay and the HUD are found as named children of the root and wired
 * into the manual. The overlay and HUD hint objects come from Hints, which lays out callouts for
 * the given actions.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The interactive manual's view: grid of 23 page thumbnails (blank placeholder materials), large page view, help
/// overlay and HUD whose keyboard and gamepad hints are binding displays, and its own selectable manager.
/// </summary>
public static class ManualLayout
{
	public static GameObject Manual()
	{
		GameObject go = Layout.Prefab("InteractiveManual");
		InteractiveManual manual = go.AddComponent<InteractiveManual>();
		manual.SelectableManager = go.AddComponent<SelectableManager>();
		go.AddComponent<InteractiveManualInput>().Manual = manual;
		// Page names are a section plus a 1-based number, in section order: 3 Introduction, 13
		// Module, 4 Needy Module and 3 Appendix pages. So index 3 is "Module 1" and index 22 is
		// "Appendix 3", and the two arrays must keep the same length.
		List<string> names = new List<string>();
		string[] sections = { "Introduction", "Module", "Needy Module", "Appendix" };
		int[] counts = { 3, 13, 4, 3 };
		for(int i = 0; i < sections.Length; i++)
		{
			for(int j = 1; j <= counts[i]; j++)
			{
				names.Add(sections[i] + " " + j);
			}
		}
		// One material per name, at the same index as its page name.
		manual.ManualPageMaterialsPC = names.ConvertAll(name => new Material(name));
		manual.GridView = GridView(go, names);
		manual.LargePageView = Layout.Child<InteractiveManualLargePageView>(go, "LargePageView");
		manual.LargePageView.gameObject.SetActive(false);
		manual.LargePageView.gameObject.AddComponent<Selectable>();
		manual.LargePageView.Pages = Layout.Child(manual.LargePageView.gameObject, "Pages").transform;
		manual.LargePageView.LeftPage = Layout.Child<MeshRenderer>(manual.LargePageView.Pages.gameObject, "LeftPage");
		manual.LargePageView.RightPage = Layout.Child<MeshRenderer>(manual.LargePageView.Pages.gameObject, "RightPage");
		manual.HelpOverlay = Layout.Child<HelpOverlay>(go, "HelpOverlay");
		GameObject overlay = manual.HelpOverlay.gameObject;
		manual.HelpOverlay.TwoPageViewObjectsStandalone = new[] { Layout.Child(overlay, "TwoPageView") };
		manual.HelpOverlay.NoTwoPageViewObjectsStandalone = new[] { Layout.Child(overlay, "OnePageView") };
		// The overlay lists the same seven actions for keyboard and gamepad, while the HUD shows
		// only Help. Each input type gets one hint object, and both overlay and HUD start with
		// ShowGamepadObjects(false).
		string[] actions = { "ChangeSelectionLeft", "ChangeSelectionUp", "ChangeSelectionRight", "ChangeSelectionDown", "Select", "Deselect", "Help" };
		manual.HelpOverlay.KeyboardSandalone = new[] { Hints(overlay, "Keyboard", actions) };
		manual.HelpOverlay.GamepadObjectsSandalone = new[] { Hints(overlay, "Gamepad", actions) };
		manual.HelpOverlay.ShowGamepadObjects(false);
		manual.HelpHUD = Layout.Child<HelpHUD>(go, "HelpHUD");
		manual.HelpHUD.KeyboardSandalone = new[] { Hints(manual.HelpHUD.gameObject, "Keyboard", "Help") };
		manual.HelpHUD.GamepadObjectsSandalone = new[] { Hints(manual.HelpHUD.gameObject, "Gamepad", "Help") };
		manual.HelpHUD.ShowGamepadObjects(false);
		return go;
	}

	private static InteractiveManualGridView GridView(GameObject parent, List<string> names)
	{
		GameObject go = Layout.Child(parent, "GridView");
		go.SetActive(false);
		go.AddComponent<Selectable>();
		InteractiveManualGridView grid = go.AddComponent<InteractiveManualGridView>();
		// The thumbnail is built once as a prefab, with its highlight switched off, and handed to
		// the grid. Thumbnail materials follow the page order, e.g. "Module 1 (thumbnail)" at
		// index 3.
		grid.ThumbnailPrefab = Layout.Prefab("ManualPageThumbnail").AddComponent<ManualPageThumbnail>();
		grid.ThumbnailPrefab.gameObject.AddComponent<Selectable>();
		grid.ThumbnailPrefab.PageRenderer = Layout.Child<MeshRenderer>(grid.ThumbnailPrefab.gameObject, "Page");
		grid.ThumbnailPrefab.Highlight = Layout.Child(grid.ThumbnailPrefab.gameObject, "Highlight");
		grid.ThumbnailPrefab.Highlight.SetActive(false);
		grid.PageNameLabel = Layout.Child<TextMeshPro>(go, "PageName");
		grid.ThumbnailsParent = Layout.Child(go, "Thumbnails");
		grid.PageNames = names;
		grid.ThumbnailMaterialsPC = names.ConvertAll(name => new Material(name + " (thumbnail)")).ToArray();
		TextMeshPro warning = Layout.Child<TextMeshPro>(go, "ModManualWarning");
		warning.text = "Mods are enabled: their pages are in the mod manual.";
		grid.ModManualWarning = warning.gameObject;
		grid.ModManualButton = Layout.Child<Selectable>(go, "ModManualButton");
		return grid;
	}

	private static GameObject Hints(GameObject parent, string name, params string[] actions)
	{
		GameObject go = Layout.Child(parent, name);
		CalloutLayouts.Display(go, actions);
		return go;
	}
}
