/*
 * Builds the mod manager's menu screens in code and registers each under its screen type in the
 * given dictionary. MenuManager.LoadScreen indexes that dictionary directly, so a mod screen type
 * left out would throw a KeyNotFoundException when first loaded. Screen makes each root object
 * with a Selectable and the screen component; Button and Text look up named children, and Grid
 * turns the root Selectable into a navigation grid. List entry and tag button layouts are built as
 * prefabs and handed to their screens rather than registered.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mod manager's screens in their plainest form: a selectable root holding the buttons, texts and lists that
/// each screen binds.
/// </summary>
public static class ModScreenLayouts
{
	public static void Register(Dictionary<MenuManager.ScreenType, MenuScreen> prefabs)
	{
		ModWarningScreen warning = Screen<ModWarningScreen>(prefabs, MenuManager.ScreenType.ModWarningScreen);
		warning.DescriptionText = Layout.Child<TextMeshPro>(warning.gameObject, "Description");
		warning.EnableModsButton = Button(warning, "EnableMods");
		warning.DisableModsButton = Button(warning, "DisableMods");
		// Two buttons with a row length of 2 sit side by side in one row.
		Grid(warning, 2, warning.EnableModsButton, warning.DisableModsButton);

		Screen<ModManagerLoadingScreen>(prefabs, MenuManager.ScreenType.ModManagerLoadingScreen);
		// The dictionary lookup returns the screen Screen just registered, so the status text is
		// found under that same root.
		Screen<ModLoadingScreen>(prefabs, MenuManager.ScreenType.ModLoadingScreen).StatusText = Text(prefabs[MenuManager.ScreenType.ModLoadingScreen], "Status");

		ModManagerMainMenuScreen menu = Screen<ModManagerMainMenuScreen>(prefabs, MenuManager.ScreenType.ModManagerMainMenu);
		menu.SteamWorkshopBrowserButton = Button(menu, "SteamWorkshop");
		menu.ManageModsButton = Button(menu, "ManageMods");
		menu.ReturnToGameButton = Button(menu, "ReturnToGame");
		menu.DescriptionBox = Layout.Child(menu.gameObject, "DescriptionBox");
		// The description text is looked up under the description box, not under the screen root.
		menu.DescriptionText = Text(menu.DescriptionBox.transform, "Description");
		menu.DownloadingStatus = Text(menu, "DownloadingStatus");

		ModManagerManualInstructionScreen manual = Screen<ModManagerManualInstructionScreen>(prefabs, MenuManager.ScreenType.ModManagerManualInstructionScreen);
		manual.OpenManualFolderButton = Button(manual, "OpenManualFolder");
		manual.ContinueButton = Button(manual, "Continue");

		ManageModEntry entry = Layout.Prefab("ManageModEntry").AddComponent<ManageModEntry>();
		entry.Title = Text(entry, "Title");
		entry.DownloadBar = Layout.Child(entry.gameObject, "DownloadBar");
		entry.DownloadText = Text(entry.DownloadBar.transform, "DownloadText");
		entry.PreviewImage = Layout.Child<RawImage>(entry.gameObject, "Preview");
		entry.ToggleButton = Button(entry, "Toggle");
		// Enabled and Disabled are children of the toggle button, not of the entry.
		entry.ToggleButtonEnabled = Layout.Child(entry.ToggleButton.gameObject, "Enabled");
		entry.ToggleButtonDisabled = Layout.Child(entry.ToggleButton.gameObject, "Disabled");
		entry.ViewDetailsButton = Button(entry, "ViewDetails");
		ManageModsScreen mods = Screen<ManageModsScreen>(prefabs, MenuManager.ScreenType.ManageInstalledMods);
		mods.InstalledModEntryPrefab = entry;
		mods.Status = Text(mods, "Status");
		mods.ListLayoutParent = Layout.Child(mods.gameObject, "List");
		mods.PrevButton = Button(mods, "Prev");
		mods.NextButton = Button(mods, "Next");
		mods.BackButton = Button(mods, "Back");

		ModDetailScreen detail = Screen<ModDetailScreen>(prefabs, MenuManager.ScreenType.ModDetail);
		detail.Title = Text(detail, "Title");
		detail.Author = Text(detail, "Author");
		detail.Version = Text(detail, "Version");
		detail.Description = Text(detail, "Description");
		detail.Size = Text(detail, "Size");
		detail.PreviewImage = Layout.Child<RawImage>(detail.gameObject, "Preview");
		detail.SubscribeButton = Button(detail, "Subscribe");
		// The subscribe label lives inside the subscribe button. No Grid call is made for this
		// screen, since ModDetailScreen builds its own navigation in SetupSelection.
		detail.SubscribeText = Text(detail.SubscribeButton, "Text");
		detail.ChildItemsButton = Button(detail, "ChildItems");
		detail.BackButton = Button(detail, "Back");

		ModManagerErrorScreen error = Screen<ModManagerErrorScreen>(prefabs, MenuManager.ScreenType.ModManagerErrorScreen);
		error.ErrorText = Text(error, "Error");
		error.ResultText = Text(error, "Result");
		error.BackButton = Button(error, "Back");
		// A row length of 1 stacks children one per row: Back alone here, and Items, Collections
		// and Back in three rows for the category screen.
		Grid(error, 1, error.BackButton);

		ChildItemEntry child = Layout.Prefab("ChildItemEntry").AddComponent<ChildItemEntry>();
		child.Title = Text(child, "Title");
		child.Subscribed = Layout.Child(child.gameObject, "Subscribed");
		SteamWorkshopChildItemsPopup popup = Screen<SteamWorkshopChildItemsPopup>(prefabs, MenuManager.ScreenType.SteamWorkshopChildItemsPopup);
		popup.ChildItemEntryPrefab = child;
		popup.ListLayoutParent = Layout.Child(popup.gameObject, "List");
		popup.BackButton = Button(popup, "Back");
		Grid(popup, 1, popup.BackButton);

		SteamWorkshopCategorySelectScreen category = Screen<SteamWorkshopCategorySelectScreen>(prefabs, MenuManager.ScreenType.SteamWorkshopCategorySelect);
		category.ItemsButton = Button(category, "Items");
		category.CollectionsButton = Button(category, "Collections");
		category.BackButton = Button(category, "Back");
		Grid(category, 1, category.ItemsButton, category.CollectionsButton, category.BackButton);

		WorkshopBrowserEntry workshopEntry = Layout.Prefab("WorkshopBrowserEntry").AddComponent<WorkshopBrowserEntry>();
		// The browser entry and tag prefabs get their Selectable here. The tag and the browser's
		// five buttons also get an Image, which no other screen's buttons receive in this method.
		workshopEntry.gameObject.AddComponent<Selectable>();
		workshopEntry.Title = Text(workshopEntry, "Title");
		workshopEntry.Author = Text(workshopEntry, "Author");
		workshopEntry.Vote = Text(workshopEntry, "Vote");
		workshopEntry.PreviewImage = Layout.Child<RawImage>(workshopEntry.gameObject, "Preview");
		SteamWorkshopBrowserTagButton tag = Layout.Prefab("TagButton").AddComponent<SteamWorkshopBrowserTagButton>();
		tag.gameObject.AddComponent<Selectable>();
		tag.gameObject.AddComponent<Image>();
		tag.Label = Text(tag, "Label");
		SteamWorkshopBrowserScreen browser = Screen<SteamWorkshopBrowserScreen>(prefabs, MenuManager.ScreenType.SteamWorkshopBrowser);
		browser.WorkshopBrowserEntryPrefab = workshopEntry;
		browser.TagButtonPrefab = tag;
		browser.ScreenTitle = Text(browser, "Title");
		browser.PageDisplay = Text(browser, "Page");
		browser.Status = Text(browser, "Status");
		browser.TagButtonsLayoutParent = Layout.Child(browser.gameObject, "Tags");
		browser.ResultsListLayoutParent = Layout.Child(browser.gameObject, "Results");
		browser.SortByDateButton = Button(browser, "SortByDate");
		browser.SortByVoteButton = Button(browser, "SortByVote");
		browser.NextButton = Button(browser, "Next");
		browser.PrevButton = Button(browser, "Prev");
		browser.BackButton = Button(browser, "Back");
		foreach (Selectable button in new[] { browser.SortByDateButton, browser.SortByVoteButton, browser.NextButton, browser.PrevButton, browser.BackButton })
		{
			button.gameObject.AddComponent<Image>();
		}
		browser.SelectedButtonMaterial = new Material("Selected");
		browser.DefaultButtonMaterial = new Material("Default");
	}

	public static T Screen<T>(Dictionary<MenuManager.ScreenType, MenuScreen> prefabs, MenuManager.ScreenType type) where T : MenuScreen
	{
		// The object is named after the enum value, e.g. "ModDetail". The Selectable is added
		// before the screen component, so GetComponent<Selectable>() on the root, as in Grid and
		// SetupSelection, finds it. A second call for the same type replaces the earlier entry.
		GameObject go = Layout.Prefab(type.ToString());
		go.AddComponent<Selectable>();
		T screen = go.AddComponent<T>();
		prefabs[type] = screen;
		return screen;
	}

	public static Selectable Button(Component parent, string name)
	{
		return Layout.Child<Selectable>(parent.gameObject, name);
	}

	public static TextMeshProUGUI Text(Component parent, string name)
	{
		return Layout.Child<TextMeshProUGUI>(parent.gameObject, name);
	}

	public static void Grid(Component screen, int rowLength, params Selectable[] children)
	{
		// Children and row length are set before Init, the same order ModDetailScreen and
		// ModulePuzzle use. The Selectable must already be on the screen's root, as Screen
		// ensures.
		Selectable selectable = screen.GetComponent<Selectable>();
		selectable.Children = children;
		selectable.ChildRowLength = rowLength;
		selectable.Init();
	}
}
