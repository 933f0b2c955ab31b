/*
 * Drives the mod manager menus from the setup room with the D-pad. Start builds local mods in a
 * temp folder and writes a Steam catalogue JSON. It then sets the catalogue and persistent-data
 * variables, resets the screens' state and enters the setup room. Screen waits for a menu screen
 * of a given type, and Choose walks the selection grid to a target and selects it. Dispose clears
 * both variables and deletes the folder, and internal helpers let other test classes reuse the
 * navigation.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Steamworks;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ModScreenTests : IDisposable
{
	/// <summary>
	/// xunit builds one instance per test, so each test gets its own unique folder.
	/// </summary>
	private string dir = Path.Combine(Path.GetTempPath(), "modscreens-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		// The variables are cleared before the folder is deleted, so later tests see no Steam and
		// the default data path.
		Environment.SetEnvironmentVariable(SteamAPI.CatalogueVariable, null);
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", null);
		Directory.Delete(dir, true);
	}

	private string Mod(string folder, string title)
	{
		Directory.CreateDirectory(dir + "/" + folder);
		// The title is also the id, and every mod gets version 1.2 and a bundle with no objects.
		File.WriteAllText(dir + "/" + folder + "/modInfo.json", "{'id':'" + title + "','title':'" + title + "','version':'1.2'}");
		File.WriteAllText(dir + "/" + folder + "/mod.bundle", "{'objects':[]}");
		return dir + "/" + folder;
	}

	// Local mods "Mod 00".., a Steam catalogue of the given items (none: Steam not running), then the setup room.
	private void Start(int localMods, params string[] items)
	{
		Directory.CreateDirectory(dir);
		for (int i = 0; i < localMods; i++)
		{
			// The two-digit names ("Mod 00", "Mod 01") keep title order the same as creation
			// order.
			Mod("mods/" + i, "Mod " + i.ToString("00"));
		}
		// The file is always written, but the variable is set only when there are items; a null
		// variable stands for Steam not running.
		File.WriteAllText(dir + "/steam.json", "{'items':[" + string.Join(",", items) + "]}");
		Environment.SetEnvironmentVariable(SteamAPI.CatalogueVariable, items.Length == 0 ? null : dir + "/steam.json");
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir + "/data");
		ModManager.MOD_PATH = dir + "/mods";
		// Resets the static flag so that the manual instruction screen shows on this test's first
		// return.
		ModManagerManualInstructionScreen.HasShownOnce = false;
		// Drops any mod detail request left over from an earlier test.
		ModManagerScreenManager.Instance.ClearModDetailRequest();
		TestGame.ToSetupRoom();
	}

	internal static T Screen<T>() where T : MenuScreen
	{
		Assert.True(Player.RunUntil(() => MenuManager.Instance.CurrentScreen is T, 600));
		// One more frame lets the screen fill in its fields before they are read.
		Player.Frame();
		return (T)MenuManager.Instance.CurrentScreen;
	}

	// Moves through the grid to the selectable with the D-pad, then selects it.
	internal static void Choose(Selectable target)
	{
		// This takes at most 30 presses. It fixes x first, then y: from (0,0) to (2,1) it presses
		// Right, Right, Down.
		for (int i = 0; i < 30 && TestGame.Current() != target; i++)
		{
			Selectable c = TestGame.Current();
			TestGame.Press(a => c.x != target.x ? (c.x < target.x ? a.ChangeSelectionRight : a.ChangeSelectionLeft) : (c.y < target.y ? a.ChangeSelectionDown : a.ChangeSelectionUp));
		}
		Assert.Same(target, TestGame.Current());
		TestGame.Press(a => a.Select);
	}

	internal static void EnterModManager()
	{
		// Goes to the first non-null child of the room that carries a ModManagerHoldable.
		Choose(KTInputManager.Instance.RootSelectable.Children.First(c => c != null && c.GetComponent<ModManagerHoldable>() != null));
	}

	private static void BackInSetupRoom()
	{
		Assert.True(Player.RunUntil(() => SceneManager.Instance.CurrentState == SceneManager.State.Setup, 600));
		// No menu screen is open once the game is back in Setup.
		Assert.Null(MenuManager.Instance.CurrentScreen);
	}

	private static ManageModsScreen ToManageMods()
	{
		EnterModManager();
		// With mods still off, the warning screen comes first; enabling them opens the main menu.
		Choose(Screen<ModWarningScreen>().EnableModsButton);
		Choose(Screen<ModManagerMainMenuScreen>().ManageModsButton);
		return Screen<ManageModsScreen>();
	}

	private static ManageModEntry[] Entries(MenuScreen screen)
	{
		return screen.GetComponentsInChildren<ManageModEntry>();
	}

	private static string Item(int id, string more)
	{
		// A subscribed catalogue item with its id, plus any extra fields.
		return "{'id':" + id + ",'subscribed':true," + more + "}";
	}

	[Fact]
	public void TheWarningLeavesWithModsOffOrEnablesThemAndOpensTheMainMenu()
	{
		Start(0);
		EnterModManager();
		ModWarningScreen warning = Screen<ModWarningScreen>();
		// Without Steam the warning doesn't mention the Workshop.
		Assert.DoesNotContain("Steam Workshop", warning.DescriptionText.text);
		Choose(warning.DisableModsButton);
		BackInSetupRoom();
		EnterModManager();
		Screen<ModWarningScreen>();
		TestGame.Press(a => a.Deselect);
		// Both Disable and Deselect leave the mod manager with mods still off.
		BackInSetupRoom();
		Assert.False(ModManager.Instance.AreModsEnabled());

		ManageModsScreen mods = ToManageMods();
		Assert.True(ModManager.Instance.AreModsEnabled());
		Assert.Equal("No installed mods found.", mods.Status.text);
		Choose(mods.BackButton);
		// The Workshop browser button is hidden when Steam isn't running.
		Assert.False(Screen<ModManagerMainMenuScreen>().SteamWorkshopBrowserButton.gameObject.activeSelf);
	}

	[Fact]
	public void TheMainMenuOffersTheWorkshopUnderSteamDescribesEachButtonAndCountsDownloads()
	{
		// Items 2, 3 and 4 are downloading or pending, which gives the count of 3. Item 5 isn't
		// subscribed, so it doesn't count.
		Start(0, Item(1, "'installed':true"), Item(2, "'downloading':true"), Item(3, "'downloadPending':true"), Item(4, "'installed':true,'downloading':true"), "{'id':5}");
		EnterModManager();
		ModWarningScreen warning = Screen<ModWarningScreen>();
		Assert.Contains("Steam Workshop", warning.DescriptionText.text);
		Choose(warning.EnableModsButton);
		ModManagerMainMenuScreen menu = Screen<ModManagerMainMenuScreen>();
		// Under Steam the Workshop button is the first one selected.
		Assert.Same(menu.SteamWorkshopBrowserButton, TestGame.Current());
		Assert.Equal("Find and download mods created by the Steam community.", menu.DescriptionText.text);
		TestGame.Press(a => a.ChangeSelectionDown);
		Assert.Equal("View installed mods and quickly enable or disable them.", menu.DescriptionText.text);
		Assert.Equal("3 mod downloads are pending or in progress.", menu.DownloadingStatus.text);
	}

	[Fact]
	public void ManageModsListsInstalledAndSubscribedModsByTitleWithPreviewsTogglesAndDownloads()
	{
		Directory.CreateDirectory(dir + "/mods/0");
		File.WriteAllBytes(dir + "/mods/0/previewImage.png", TestGame.Png);
		// A second image, made from the start of TestGame.Png plus five more bytes, becomes item
		// 102's preview.
		File.WriteAllBytes(dir + "/ws.png", TestGame.Png.Take(19).Concat(new byte[] { 8, 0, 0, 0, 2 }).ToArray());
		Mod("ws/101", "Zeta");
		string preview = "'preview':'" + dir + "/ws.png'";
		// 17 local mods plus items 101, 102 and 103 make 20 entries.
		Start(17, Item(101, "'installed':true,'folder':'ws/101'"), Item(102, "'downloading':true,'bytesDownloaded':3145728,'bytesTotal':10485760," + preview),
			Item(103, "'downloadPending':true"));
		ManageModsScreen mods = ToManageMods();
		ManageModEntry[] entries = Entries(mods);
		// A page holds 14 entries.
		Assert.Equal("1-14 of 20", mods.Status.text);
		// Entries are sorted by title; items without a title show their id, and "102" sorts before
		// "Mod 00".
		Assert.Equal(new[] { "102", "103", "Mod 00", "Mod 01" }, entries.Take(4).Select(e => e.Title.text));
		Selectable grid = mods.GetComponent<Selectable>();
		Assert.Equal(4, grid.ChildRowLength);
		// Each grid row holds two entries with their two buttons each. Entries 0 and 7 share the
		// first row, so the 14 entries sit in two columns of seven.
		Assert.Equal(new[] { entries[0].ToggleButton, entries[0].ViewDetailsButton, entries[7].ToggleButton, entries[7].ViewDetailsButton }, grid.Children.Take(4));
		Assert.Equal(Color.black, entries[0].PreviewImage.color);
		Player.RunFrames(20);
		// A preview stays black until its image has loaded and turns white afterwards.
		Assert.Equal(Color.white, entries[0].PreviewImage.color);
		Assert.Equal(new[] { 8, 1, 4 }, new[] { 0, 1, 2 }.Select(i => entries[i].PreviewImage.texture.width));
		// 3145728 and 10485760 bytes are 3 and 10 MB at 1024×1024 bytes per MB.
		Assert.Equal(new[] { "Downloading: 3 MB/10 MB", "Download Pending" }, entries.Take(2).Select(e => e.DownloadText.text));

		Choose(entries[2].ToggleButton);
		// entries[2] is Mod 00 in mods/0; toggling it lists its folder as disabled.
		Assert.Equal(new[] { dir + "/mods/0" }, ModManager.Instance.GetDisabledModPaths());
		Assert.True(entries[2].ToggleButtonDisabled.activeSelf);
		// The selection stays on the toggle, so Select toggles it back on.
		TestGame.Press(a => a.Select);
		Assert.Empty(ModManager.Instance.GetDisabledModPaths());
		Assert.True(entries[2].ToggleButtonEnabled.activeSelf);

		Choose(mods.NextButton);
		Assert.Equal("15-20 of 20", mods.Status.text);
		// The last page holds 20−14=6 entries, which fit in one column, so each row has only one
		// entry's two buttons.
		Assert.Equal(2, grid.ChildRowLength);
		Assert.False(mods.NextButton.gameObject.activeSelf);
		// Next is hidden on the last page, and the selection moves to Prev.
		Assert.Same(mods.PrevButton, TestGame.Current());
		Assert.Equal("Zeta", Entries(mods).Last().Title.text);
		Choose(mods.PrevButton);
		Assert.Equal("1-14 of 20", mods.Status.text);
	}

	[Fact]
	public void DetailsOfLocalAndWorkshopModsChildItemsUnsubscribingAndFailedRequests()
	{
		string ws = Mod("ws/201", "Alpha");
		// An empty title and a cut-off modInfo.json make a mod that can't be parsed.
		File.WriteAllText(Mod("mods/broken", "") + "/modInfo.json", "{");
		Start(1, Item(201, "'title':'Alpha WS','author':'Ann','size':3072,'installed':true,'folder':'ws/201','children':[202,203]"),
			Item(202, "'title':'Child B'"), "{'id':203,'title':'Child C'}", "{'id':204,'title':'D'}");
		// Mods are enabled and loaded beforehand, so the mod manager opens straight on its main
		// menu without the warning.
		ModManager.Instance.EnableMods();
		ModManager.Instance.StartCoroutine(ModManager.Instance.CheckAndLoadMods());
		Player.RunFrames(100);
		EnterModManager();
		Choose(Screen<ModManagerMainMenuScreen>().ManageModsButton);
		ManageModEntry[] entries = Entries(Screen<ManageModsScreen>());
		// An unparsable mod is listed under its folder path and shows the placeholder texture.
		ManageModEntry broken = entries.Single(e => e.Title.text == dir + "/mods/broken");
		Assert.Same(ModManager.Instance.PlaceHolderTexture, broken.PreviewImage.texture);
		Assert.Equal(4, entries.Count(e => e.ToggleButton.gameObject.activeSelf));
		Choose(broken.ViewDetailsButton);
		Assert.Equal("Error parsing modInfo.json", Screen<ModDetailScreen>().Author.text);
		TestGame.Press(a => a.Deselect);
		Choose(entries.Single(e => e.Title.text == "Mod 00").ViewDetailsButton);
		ModDetailScreen detail = Screen<ModDetailScreen>();
		// The size matches the 48 bytes of modInfo.json plus the 14 bytes of mod.bundle.
		Assert.Equal(new[] { "Mod 00", "1.2", "62 B" }, new[] { detail.Title.text, detail.Version.text, detail.Size.text });
		Assert.False(detail.SubscribeButton.gameObject.activeSelf);
		TestGame.Press(a => a.Deselect);

		Choose(Entries(Screen<ManageModsScreen>()).First(e => e.Title.text.StartsWith("Alpha")).ViewDetailsButton);
		detail = Screen<ModDetailScreen>();
		// 3072 bytes show as 3 KB, and a subscribed item offers Unsubscribe.
		Assert.Equal(new[] { "Alpha WS", "Ann", "3 KB", "Unsubscribe" }, new[] { detail.Title.text, detail.Author.text, detail.Size.text, detail.SubscribeText.text });
		Choose(detail.ChildItemsButton);
		ChildItemEntry[] children = Screen<SteamWorkshopChildItemsPopup>().ListLayoutParent.GetComponentsInChildren<ChildItemEntry>();
		Assert.Equal(new[] { "Child B", "Child C" }, children.Select(c => c.Title.text));
		// Only child 202 carries 'subscribed'.
		Assert.Equal(new[] { true, false }, children.Select(c => c.Subscribed.activeSelf));
		TestGame.Press(a => a.Deselect);
		Choose(Screen<ModDetailScreen>().SubscribeButton);
		Player.RunFrames(2);
		Assert.Equal("Subscribe", detail.SubscribeText.text);
		// Unsubscribing flips the button to Subscribe and disables the installed folder ws/201.
		Assert.Equal(new[] { ws }, ModManager.Instance.GetDisabledModPaths());

		Func<ulong, ModInfo> workshop = id => new ModInfo { ModSource = ModInfo.ModSourceEnum.SteamWorkshop, SteamInfo = new SteamWorkshopInfo { PublishedFileID = id } };
		// Two requests in a row: only the later one, 204 "D", opens, and the answer for 203 is
		// logged and ignored.
		ModManagerScreenManager.Instance.OpenModDetailScreen(workshop(203));
		ModManagerScreenManager.Instance.OpenModDetailScreen(workshop(204));
		Player.RunFrames(5);
		Assert.Equal("D", Screen<ModDetailScreen>().Title.text);
		Assert.Contains(TestGame.Log, l => l.Contains("Received mod details for 203, but") && l.EndsWith("Ignoring screen transition."));
		// An id missing from the catalogue opens the error screen with FileNotFound (9); Select
		// returns to the detail screen.
		ModManagerScreenManager.Instance.OpenModDetailScreen(workshop(999));
		ModManagerErrorScreen error = Screen<ModManagerErrorScreen>();
		Assert.Equal(new[] { SteamWorkshopUtil.ERROR_TEXT, "FileNotFound (9)" }, new[] { error.ErrorText.text, error.ResultText.text });
		TestGame.Press(a => a.Select);
		Screen<ModDetailScreen>();
	}

	[Fact]
	public void ReturningLoadsModsAndShowsTheManualInstructionsOnlyTheFirstTime()
	{
		Start(1);
		EnterModManager();
		Choose(Screen<ModWarningScreen>().EnableModsButton);
		Choose(Screen<ModManagerMainMenuScreen>().ReturnToGameButton);
		ModLoadingScreen loading = Screen<ModLoadingScreen>();
		// The loading screen comes first, then the instruction screen.
		ModManagerManualInstructionScreen manual = Screen<ModManagerManualInstructionScreen>();
		Assert.Equal("Mod loading complete.", loading.StatusText.text);
		// Loading mods writes Manual.pdf under the data path.
		Assert.True(File.Exists(dir + "/data/Manual/Manual.pdf"));
		Choose(manual.OpenManualFolderButton);
		Assert.Contains("Log: OpenURL: file://" + dir + "/data/Manual", TestGame.Log);
		Choose(manual.ContinueButton);
		BackInSetupRoom();

		EnterModManager();
		// Mods are already on, so there is no warning, and the instruction screen doesn't show a
		// second time.
		Choose(Screen<ModManagerMainMenuScreen>().ReturnToGameButton);
		Screen<ModLoadingScreen>();
		BackInSetupRoom();
	}
}
