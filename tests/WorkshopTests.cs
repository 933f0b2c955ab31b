/*
 * Drives the Steam Workshop browser from the setup room against a catalogue read from a JSON file.
 * ToBrowser writes that file into a per-test temporary directory and points
 * SteamAPI.CatalogueVariable, the persistent data path and the mod path there. It then walks
 * through the mod screens and waits for the first results page. Press pairs each choice with
 * Results, which waits for the query to finish. Page flattens the page label, status and entry
 * titles so a whole page compares in one assert. Dispose clears both variables and deletes the
 * directory.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Mods.Screens;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ModScreenTests;

[Collection("Engine")]
public class WorkshopTests : IDisposable
{
	/// <summary>
	/// xUnit creates a new instance for each test, so every test gets its own empty directory.
	/// </summary>
	private string dir = Directory.CreateTempSubdirectory().FullName;
	private SteamWorkshopBrowserScreen browser;

	public void Dispose()
	{
		// Clearing the variables keeps later tests in the Engine collection from reading this
		// test's catalogue.
		Environment.SetEnvironmentVariable(SteamAPI.CatalogueVariable, null);
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", null);
		Directory.Delete(dir, true);
	}

	// Items 1-62 (made at time i, i up-votes fewer than 100, even ones modules, odd ones missions, every 20th a
	// favourite, 62 voted up) and three collections; from the start to the browser's first page.
	private void ToBrowser(bool collections, string queryResult = "1")
	{
		// queryResult goes in unquoted: "1" yields results, and "2" leads to the error screen
		// showing "Fail (2)". Titles are zero-padded, so item 1 is "Item 01". With votesUp at 100
		// - i, item 1 has 99 votes and item 62 has 38. Collections get ids 101-103, created times
		// 1-3 and no tags.
		File.WriteAllText(dir + "/steam.json", "{'queryResult':" + queryResult + ",'items':[" + string.Join(",", Enumerable.Range(1, 62).Select(i => "{'id':" + i + ",'title':'Item " + i.ToString("00") +
			"','created':" + i + ",'updated':" + i + ",'added':" + i + ",'votesUp':" + (100 - i) + ",'tags':['" + (i % 2 == 0 ? "Regular Module" : "Missions") + "'],'favorited':" + (i % 20 == 0 ? "true" : "false") +
			",'vote':'" + (i == 62 ? "up" : "") + "'}").Concat(Enumerable.Range(1, 3).Select(i => "{'id':" + (100 + i) + ",'title':'Coll " + i + "','created':" + i + ",'collection':true}"))) + "]}");
		Environment.SetEnvironmentVariable(SteamAPI.CatalogueVariable, dir + "/steam.json");
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir);
		ModManager.MOD_PATH = dir + "/mods";
		TestGame.ToSetupRoom();
		EnterModManager();
		Choose(Screen<ModWarningScreen>().EnableModsButton);
		Choose(Screen<ModManagerMainMenuScreen>().SteamWorkshopBrowserButton);
		SteamWorkshopCategorySelectScreen category = Screen<SteamWorkshopCategorySelectScreen>();
		Choose(collections ? category.CollectionsButton : category.ItemsButton);
		browser = (SteamWorkshopBrowserScreen)MenuManager.Instance.LoadScreen(MenuManager.ScreenType.SteamWorkshopBrowser);
		Results();
	}

	private void Results()
	{
		// Polls with a limit of 60 until the status leaves the querying text, then runs one more
		// frame before the page is read.
		Assert.True(Player.RunUntil(() => browser.Status.text != "Querying Steam Workshop...", 60));
		Player.Frame();
	}

	private string[] Page()
	{
		// A page with no results gives an empty page label and the status "No results".
		return new[] { browser.PageDisplay.text, browser.Status.text }.Concat(browser.ResultsListLayoutParent.GetComponentsInChildren<WorkshopBrowserEntry>().Select(e => e.Title.text)).ToArray();
	}

	private void Press(Selectable button)
	{
		Choose(button);
		Results();
	}

	private Selectable Tag(int index)
	{
		// Tags are picked by position. These tests use 0 to clear the filter, 1 for modules, 2 for
		// missions, 3 for a tag that matches nothing and 4 for favourites.
		return browser.TagButtonsLayoutParent.GetComponentsInChildren<Selectable>()[index];
	}

	[Fact]
	public void ItemsArePagedSortedFilteredByTagAndFavourites()
	{
		ToBrowser(false);
		Assert.Equal("Steam Workshop Items", browser.ScreenTitle.text);
		// Default sort is newest first, so item 62 (created at 62) leads.
		Assert.Equal(new[] { "1-10 of 62", "", "Item 62", "Item 61" }, Page().Take(4));
		Assert.Equal("Voted up", browser.ResultsListLayoutParent.GetComponentInChildren<WorkshopBrowserEntry>().Vote.text);
		for (int i = 0; i < 5; i++)
		{
			Press(browser.NextButton);
		}
		// Page six starts at the 51st newest item: 62 - 50 = 12.
		Assert.Equal(new[] { "51-60 of 62", "", "Item 12" }, Page().Take(3));
		Press(browser.NextButton);
		Assert.Equal(new[] { "61-62 of 62", "", "Item 02", "Item 01" }, Page());
		Assert.False(browser.NextButton.gameObject.activeSelf);
		Press(browser.PrevButton);
		Assert.Equal("51-60 of 62", browser.PageDisplay.text);

		Press(browser.SortByVoteButton);
		// Sorting by vote puts item 1, with 99 up-votes, first.
		Assert.Equal(new[] { "1-10 of 62", "", "Item 01", "Item 02" }, Page().Take(4));
		Press(Tag(1));
		// Only the 31 even items are modules. Both the tag and the vote sort then show the
		// Selected material.
		Assert.Equal(new[] { "1-10 of 31", "", "Item 02", "Item 04" }, Page().Take(4));
		Assert.Equal(new[] { "Selected", "Default", "Selected" }, new[] { Tag(1), browser.SortByDateButton, browser.SortByVoteButton }.Select(s => s.GetComponent<Image>().material.name));
		Assert.Equal("Default", Tag(0).GetComponent<Image>().material.name);
		Press(Tag(2));
		// Choosing Tag 2 right after Tag 1 shows the 31 odd items, so the new tag replaces the old
		// filter rather than combining with it.
		Assert.Equal(new[] { "1-10 of 31", "", "Item 01", "Item 03" }, Page().Take(4));
		Press(Tag(3));
		Assert.Equal(new[] { "", "No results" }, Page());
		Press(Tag(0));
		Assert.Equal("1-10 of 62", browser.PageDisplay.text);
		Press(Tag(4));
		// Favourites are items 20, 40 and 60. By vote, 20 (80 votes) comes first, and sorting by
		// date reverses the order.
		Assert.Equal(new[] { "1-3 of 3", "", "Item 20", "Item 40", "Item 60" }, Page());
		Press(browser.SortByDateButton);
		Assert.Equal(new[] { "1-3 of 3", "", "Item 60", "Item 40", "Item 20" }, Page());
	}

	[Fact]
	public void CollectionsHaveNoMissionsAndAFailingSteamShowsTheErrorScreen()
	{
		ToBrowser(true);
		// Collections sort newest first, and since they carry no tags the missions filter leaves
		// nothing.
		Assert.Equal(new[] { "1-3 of 3", "", "Coll 3", "Coll 2", "Coll 1" }, Page());
		Press(Tag(2));
		Assert.Equal(new[] { "", "No results" }, Page());

		// Each back (Deselect) press steps out one level: error screen, the same browser showing
		// ERROR_TEXT, category select, then the mod manager main menu.
		ToBrowser(false, "2");
		ModManagerErrorScreen error = Screen<ModManagerErrorScreen>();
		Assert.Equal("Fail (2)", error.ResultText.text);
		Assert.Same(error.BackButton, TestGame.Current());
		TestGame.Press(a => a.Deselect);
		Assert.Same(browser, Screen<SteamWorkshopBrowserScreen>());
		Assert.Equal(SteamWorkshopUtil.ERROR_TEXT, browser.Status.text);
		TestGame.Press(a => a.Deselect);
		Screen<SteamWorkshopCategorySelectScreen>();
		TestGame.Press(a => a.Deselect);
		Screen<ModManagerMainMenuScreen>();
	}

	[Fact]
	public void AnEntryOpensItsDetailsAndBackReturnsToTheBrowser()
	{
		ToBrowser(false);
		// Index 1 selects the second entry, which is Item 61 in default date order.
		Choose(browser.ResultsListLayoutParent.GetComponentsInChildren<Selectable>()[1]);
		Assert.Equal("Item 61", Screen<ModDetailScreen>().Title.text);
		TestGame.Press(a => a.Deselect);
		Assert.Same(browser, Screen<SteamWorkshopBrowserScreen>());
		// Waits for the browser to finish its query after returning, then requires that no logged
		// line starts with "Exception".
		Results();
		Assert.DoesNotContain(TestGame.Log, l => l.StartsWith("Exception"));
	}
}
