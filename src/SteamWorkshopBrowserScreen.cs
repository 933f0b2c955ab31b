/*
 * Runs a paged Steam Workshop browser screen that lists either all items or the user's favorited
 * items, filtered by tag groups and sorted by date or vote. Tag, sort and page buttons change the
 * stored query parameters and call Query, which hides the entries, rebuilds navigation and starts
 * a request through SteamWorkshopRequestManager. OnQueryAll receives the results, fills a fixed
 * pool of entry objects and rebuilds navigation again. Only one request is held at a time in
 * currentQuery, and it is destroyed when replaced or when the screen is disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class SteamWorkshopBrowserScreen : MenuScreen
{
	protected enum QueryType
	{
		AllUGC,
		UserUGC
	}

	public WorkshopBrowserEntry WorkshopBrowserEntryPrefab;

	public SteamWorkshopBrowserTagButton TagButtonPrefab;

	public TMPro.TextMeshProUGUI ScreenTitle;

	public TMPro.TextMeshProUGUI PageDisplay;

	public TMPro.TextMeshProUGUI Status;

	public GameObject TagButtonsLayoutParent;

	public GameObject ResultsListLayoutParent;

	public Selectable SortByDateButton;

	public Selectable SortByVoteButton;

	public Selectable NextButton;

	public Selectable PrevButton;

	public Selectable BackButton;

	protected Selectable selectable;

	protected List<SteamWorkshopBrowserTagButton> tagButtons;

	protected List<WorkshopBrowserEntry> workshopItemEntries;

	/// <summary>
	/// Sets both how many entry objects are created and how far each page step moves
	/// startingEntryIndex.
	/// </summary>
	protected uint NUM_ENTRIES_PER_PAGE = 10u;

	public Material SelectedButtonMaterial;

	public Material DefaultButtonMaterial;

	protected QueryType currentQueryType;

	protected EUGCMatchingUGCType queryItemType;

	/// <summary>
	/// Zero-based index of the first item on the current page, so paging keeps it at a multiple of
	/// NUM_ENTRIES_PER_PAGE.
	/// </summary>
	protected uint startingEntryIndex;

	/// <summary>
	/// Reset to 0 when parameters change and set only in OnQueryAll, so Next stays hidden until a
	/// result reports a larger total.
	/// </summary>
	protected uint currentQueryTotalItems;

	protected EUGCQuery queryType;

	protected List<string> queryRequiredTags;

	protected EUserUGCList userUGCListType;

	protected EUserUGCListSortOrder userUGCSortOrder;

	/// <summary>
	/// GameObject of the pending request, held so it can be destroyed when a new query starts or
	/// the screen is disabled.
	/// </summary>
	protected GameObject currentQuery;

	protected override void Awake()
	{
		base.Awake();
		queryType = EUGCQuery.k_EUGCQuery_RankedByPublicationDate;
		queryItemType = EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items;
		userUGCListType = EUserUGCList.k_EUserUGCList_Favorited;
		userUGCSortOrder = EUserUGCListSortOrder.k_EUserUGCListSortOrder_SubscriptionDateDesc;
		currentQueryType = QueryType.AllUGC;
		selectable = GetComponent<Selectable>();
		tagButtons = new List<SteamWorkshopBrowserTagButton>();
		// The five tag buttons exactly fill the second navigation row of five built in
		// SetupSelection.
		tagButtons.Add(CreateTagButton("All", new List<string>(), false));
		tagButtons[0].GetComponent<Image>().material = SelectedButtonMaterial;
		tagButtons.Add(CreateTagButton("Modules", new List<string> { "Regular Module", "Needy Module" }, false));
		tagButtons.Add(CreateTagButton("Missions", new List<string> { "Missions" }, false));
		tagButtons.Add(CreateTagButton("Other", new List<string> { "Setup Room", "Gameplay Room", "Audio", "Bomb Casing", "Widget", "Other" }, false));
		// An empty tag list with favoritesOnly switches queries to the user's favorited list, as
		// set in userUGCListType above.
		tagButtons.Add(CreateTagButton("My Favorites", new List<string>(), true));
		SortByDateButton.OnInteract += HandleSortByDate;
		SortByDateButton.GetComponent<Image>().material = SelectedButtonMaterial;
		SortByVoteButton.OnInteract += HandleSortByVote;
		NextButton.OnInteract += HandleNextPage;
		PrevButton.OnInteract += HandlePrevPage;
		BackButton.OnInteract += HandleBack;
		workshopItemEntries = new List<WorkshopBrowserEntry>();
		for (int i = 0; i < NUM_ENTRIES_PER_PAGE; i++)
		{
			WorkshopBrowserEntry workshopBrowserEntry = CreateWorkshopItemEntry();
			workshopBrowserEntry.name = "entry_" + i;
			workshopItemEntries.Add(workshopBrowserEntry);
		}
		// Runs after the entries and tag buttons are instantiated, so cancel on any of them also
		// leaves the screen.
		foreach (Selectable childSelectable in GetComponentsInChildren<Selectable>())
		{
			childSelectable.OnCancel += HandleBack;
		}
		// Walking from the last entry to the first with SetAsFirstSibling leaves entry_0 to
		// entry_9 in order at the top of the results layout. Entries stay hidden until results
		// arrive.
		for (int i = (int)NUM_ENTRIES_PER_PAGE - 1; i >= 0; i--)
		{
			workshopItemEntries[i].transform.SetAsFirstSibling();
			workshopItemEntries[i].gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		// Refreshes votes only on entries currently showing a result, so a vote changed on another
		// screen is shown on return.
		if (workshopItemEntries != null)
		{
			for (int i = 0; i < workshopItemEntries.Count; i++)
			{
				if (workshopItemEntries[i].gameObject.activeSelf)
				{
					workshopItemEntries[i].RefreshUserVote();
				}
			}
		}
	}

	protected WorkshopBrowserEntry CreateWorkshopItemEntry()
	{
		WorkshopBrowserEntry workshopBrowserEntry = UnityEngine.Object.Instantiate(WorkshopBrowserEntryPrefab, ResultsListLayoutParent.transform);
		workshopBrowserEntry.transform.localPosition = Vector3.zero;
		workshopBrowserEntry.GetComponent<Selectable>().Parent = selectable;
		return workshopBrowserEntry;
	}

	protected SteamWorkshopBrowserTagButton CreateTagButton(string label, List<string> tags, bool favoritesOnly)
	{
		SteamWorkshopBrowserTagButton steamWorkshopBrowserTagButton = UnityEngine.Object.Instantiate(TagButtonPrefab, TagButtonsLayoutParent.transform);
		steamWorkshopBrowserTagButton.transform.localPosition = Vector3.zero;
		steamWorkshopBrowserTagButton.GetComponent<Selectable>().Parent = selectable;
		steamWorkshopBrowserTagButton.Label.text = label;
		steamWorkshopBrowserTagButton.TagStrings = tags;
		steamWorkshopBrowserTagButton.Parent = this;
		steamWorkshopBrowserTagButton.FavoritesOnly = favoritesOnly;
		return steamWorkshopBrowserTagButton;
	}

	/// <summary>
	/// Sets only the title and item type. The change takes effect on the next query, such as the
	/// one started by EnterScreenComplete.
	/// </summary>
	public void Configure(bool isCollection)
	{
		if (isCollection)
		{
			ScreenTitle.text = "Steam Workshop Collections";
			queryItemType = EUGCMatchingUGCType.k_EUGCMatchingUGCType_Collections;
		}
		else
		{
			queryItemType = EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items;
			ScreenTitle.text = "Steam Workshop Items";
		}
	}

	public void OnTagButtonPressed(SteamWorkshopBrowserTagButton selectedButton)
	{
		if (selectedButton.FavoritesOnly)
		{
			currentQueryType = QueryType.UserUGC;
		}
		else
		{
			currentQueryType = QueryType.AllUGC;
		}
		// Through QueryParametersChanged this also resets paging to the first page and re-queries.
		SetRequiredTags(selectedButton.TagStrings);
		foreach (SteamWorkshopBrowserTagButton tagButton in tagButtons)
		{
			tagButton.GetComponent<Image>().material = (tagButton == selectedButton) ? SelectedButtonMaterial : DefaultButtonMaterial;
		}
	}

	public void SetRequiredTags(List<string> tags)
	{
		// A null list becomes empty, so a query never receives null tags.
		if (tags == null)
		{
			tags = new List<string>();
		}
		queryRequiredTags = tags;
		QueryParametersChanged();
	}

	public override void SetupSelection()
	{
		base.SetupSelection();
		// Builds a grid of five columns: sort buttons, then tag buttons, then active entries, then
		// Prev/Next, then Back. Null slots keep each control in its column.
		List<Selectable> list = new List<Selectable>();
		selectable.ChildRowLength = 5;
		list.Add(null);
		list.Add(SortByDateButton);
		list.Add(null);
		list.Add(SortByVoteButton);
		list.Add(null);
		foreach (SteamWorkshopBrowserTagButton tagButton in tagButtons)
		{
			list.Add(tagButton.GetComponent<Selectable>());
		}
		int activeEntryCount = 0;
		for (int i = 0; i < workshopItemEntries.Count; i++)
		{
			if (workshopItemEntries[i].gameObject.activeSelf)
			{
				list.Add(workshopItemEntries[i].GetComponent<Selectable>());
				activeEntryCount++;
			}
		}
		// Pads the entries to a whole row. 7 entries give (5 - 2) % 5 = 3 nulls, and 10 entries
		// give (5 - 0) % 5 = 0.
		int padding = (selectable.ChildRowLength - activeEntryCount % selectable.ChildRowLength) % selectable.ChildRowLength;
		for (int j = 0; j < padding; j++)
		{
			list.Add(null);
		}
		list.Add(null);
		if (HasPrevPage())
		{
			list.Add(PrevButton);
			PrevButton.gameObject.SetActive(true);
		}
		else
		{
			list.Add(null);
			PrevButton.gameObject.SetActive(false);
			// Deselecting hidden buttons keeps them from staying highlighted.
			PrevButton.HandleDeselect(null);
		}
		list.Add(null);
		if (HasNextPage())
		{
			list.Add(NextButton);
			NextButton.gameObject.SetActive(true);
		}
		else
		{
			list.Add(null);
			NextButton.gameObject.SetActive(false);
			NextButton.HandleDeselect(null);
		}
		list.Add(null);
		list.Add(null);
		list.Add(null);
		list.Add(BackButton);
		list.Add(null);
		list.Add(null);
		selectable.Children = list.ToArray();
		selectable.Init();
		// Making this screen the root and selecting its default runs on every rebuild, so focus
		// resets each time the list changes.
		KTInputManager.Instance.RootSelectable = selectable;
		KTInputManager.Instance.SelectRootDefault();
	}

	public override void EnterScreenComplete()
	{
		base.EnterScreenComplete();
		Query();
	}

	public void OnDisable()
	{
		if (currentQuery != null)
		{
			UnityEngine.Object.Destroy(currentQuery);
		}
	}

	protected bool HandleSortByDate()
	{
		queryType = EUGCQuery.k_EUGCQuery_RankedByPublicationDate;
		// The user-list sort used here differs from the subscription-date order set in Awake, so
		// the two start out differently.
		userUGCSortOrder = EUserUGCListSortOrder.k_EUserUGCListSortOrder_LastUpdatedDesc;
		QueryParametersChanged();
		SortByDateButton.GetComponent<Image>().material = SelectedButtonMaterial;
		SortByVoteButton.GetComponent<Image>().material = DefaultButtonMaterial;
		return false;
	}

	protected bool HandleSortByVote()
	{
		queryType = EUGCQuery.k_EUGCQuery_RankedByVote;
		userUGCSortOrder = EUserUGCListSortOrder.k_EUserUGCListSortOrder_VoteScoreDesc;
		QueryParametersChanged();
		SortByVoteButton.GetComponent<Image>().material = SelectedButtonMaterial;
		SortByDateButton.GetComponent<Image>().material = DefaultButtonMaterial;
		return false;
	}

	protected void QueryParametersChanged()
	{
		// Any change to tags, sort or type restarts at the first item and clears the total, which
		// hides Next until results return.
		startingEntryIndex = 0u;
		currentQueryTotalItems = 0u;
		Query();
	}

	protected void Query()
	{
		// Entries are hidden and navigation rebuilt before the request, so focus cannot land on
		// stale results while waiting.
		for (int i = 0; i < workshopItemEntries.Count; i++)
		{
			workshopItemEntries[i].gameObject.SetActive(false);
		}
		SetupSelection();
		if (currentQuery != null)
		{
			UnityEngine.Object.Destroy(currentQuery);
		}
		Status.text = "Querying Steam Workshop...";
		PageDisplay.text = string.Empty;
		switch (currentQueryType)
		{
		case QueryType.AllUGC:
			currentQuery = SteamWorkshopRequestManager.Instance.QueryAllUGC(queryType, queryItemType, queryRequiredTags, startingEntryIndex, OnQueryAll).gameObject;
			break;
		case QueryType.UserUGC:
			currentQuery = SteamWorkshopRequestManager.Instance.QueryUserUGC(userUGCListType, queryItemType, userUGCSortOrder, queryRequiredTags, startingEntryIndex, OnQueryAll);
			break;
		}
	}

	public void OnQueryAll(List<EResult> results, uint totalResults, List<ModInfo> modInfos)
	{
		// Stored even when the result check fails, since HasNextPage uses it.
		currentQueryTotalItems = totalResults;
		if (SteamWorkshopUtil.CheckEResults(results, SteamWorkshopUtil.CheckType.NOT_STRICT, SteamWorkshopUtil.ErrorScreen.SHOW_ERROR_SCREEN))
		{
			// With startingEntryIndex 60 and 75 results, this shows "61-70 of 75", because the
			// last shown item is min(75, 70).
			uint firstShown = startingEntryIndex + 1u;
			uint lastShown = (uint)Mathf.Min(totalResults, startingEntryIndex + NUM_ENTRIES_PER_PAGE);
			if (totalResults > 0)
			{
				PageDisplay.text = string.Format("{0}-{1} of {2}", firstShown, lastShown, totalResults);
				Status.text = string.Empty;
			}
			else
			{
				PageDisplay.text = string.Empty;
				Status.text = "No results";
			}
			int entryCount = Mathf.Min(workshopItemEntries.Count, modInfos.Count);
			// The returned list is a whole Steam results page, so this finds the offset of this
			// screen's page within it. If that page holds 50 results and startingEntryIndex is 60,
			// the offset is 10.
			int firstResult = (int)(startingEntryIndex % SteamUGC.kNumUGCResultsPerPage);
			int entryIndex = 0;
			// Indexes past the end of modInfos are skipped. With an offset of 10 and 14 results,
			// only indexes 10 to 13 fill entries 0 to 3.
			for (int i = firstResult; i < firstResult + entryCount; i++)
			{
				if (i < modInfos.Count)
				{
					workshopItemEntries[entryIndex].gameObject.SetActive(true);
					workshopItemEntries[entryIndex].SetData(modInfos[i]);
					entryIndex++;
				}
			}
		}
		else
		{
			PageDisplay.text = string.Empty;
			Status.text = SteamWorkshopUtil.ERROR_TEXT;
		}
		// A second rebuild adds the newly shown entries and the updated Prev/Next state to
		// navigation.
		SetupSelection();
	}

	protected bool HasNextPage()
	{
		return startingEntryIndex + NUM_ENTRIES_PER_PAGE < currentQueryTotalItems;
	}

	protected bool HandleNextPage()
	{
		if (HasNextPage())
		{
			// Query runs SetupSelection with the old total. With a total of 25 and a start of 10,
			// the start moves to 20 and Next hides because 30 is not below 25, so focus moves to
			// Prev.
			startingEntryIndex = (uint)Mathf.Min(currentQueryTotalItems, startingEntryIndex + NUM_ENTRIES_PER_PAGE);
			Query();
			if (!NextButton.gameObject.activeSelf && PrevButton.gameObject.activeSelf)
			{
				KTInputManager.Instance.Select(PrevButton);
			}
		}
		return false;
	}

	protected bool HasPrevPage()
	{
		return startingEntryIndex > 1;
	}

	protected bool HandlePrevPage()
	{
		if (HasPrevPage())
		{
			// The start is already a multiple of the page size, so stepping back from 20 lands on
			// 10 and from 10 lands on 0.
			startingEntryIndex = (uint)Mathf.Max(0f, startingEntryIndex - NUM_ENTRIES_PER_PAGE);
			Query();
			if (!PrevButton.gameObject.activeSelf && NextButton.gameObject.activeSelf)
			{
				KTInputManager.Instance.Select(NextButton);
			}
		}
		return false;
	}

	protected bool HandleBack()
	{
		// Also clears any pending mod detail request after leaving the screen.
		MenuManager.Instance.PopScreen(null);
		ModManagerScreenManager.Instance.ClearModDetailRequest();
		return false;
	}
}
