/*
 * Lists every installed and subscribed mod in pages of up to fourteen reusable rows, with
 * previous, next and back buttons. Awake builds the rows once and hooks up navigation. Each time
 * the screen is enabled, OnEnable reloads the mod list, merges it and sorts it by title, and
 * ShowMods fills the rows for the current page. ShowMods then calls SetupSelection, which builds
 * the controller navigation grid from the visible rows and page buttons. startingEntryIndex is
 * kept between openings, so the screen reopens on the same page, clamped to the new list.
 */
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Services;
using Assets.Scripts.Utility;
using Steamworks;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class ManageModsScreen : MenuScreen
{
	protected int NUM_ENTRIES_PER_PAGE = 14;

	public ManageModEntry InstalledModEntryPrefab;

	public TextMeshProUGUI Status;

	public GameObject ListLayoutParent;

	public Selectable NextButton;
	public Selectable PrevButton;
	public Selectable BackButton;

	protected Selectable selectable;
	protected List<ManageModEntry> entries;

	protected List<ModInfo> installedMods;
	protected List<ModInfo> allSubscribedMods;

	protected int startingEntryIndex;
	protected List<ModInfo> fullListOfMods;

	protected override void Awake()
	{
		base.Awake();

		selectable = GetComponent<Selectable>();

		PrevButton.OnInteract += PrevPage;
		NextButton.OnInteract += NextPage;
		BackButton.OnInteract += HandleBack;

		entries = new List<ManageModEntry>();

		for (int i = 0; i < NUM_ENTRIES_PER_PAGE; i++)
		{
			ManageModEntry entry = CreateButton();

			entry.name = "entry_" + i;
			entries.Add(entry);
		}

		// Collected after the rows exist, so their buttons also route cancel to HandleBack.
		Selectable[] selectables = this.GetComponentsInChildren<Selectable>();
		foreach (Selectable s in selectables)
		{
			s.OnCancel += HandleBack;
		}

		// Walking backwards and moving each row to the front leaves rows 0 to 13 in order at the
		// start of the layout parent's children.
		for (int i = NUM_ENTRIES_PER_PAGE - 1; i >= 0; i--)
		{
			entries[i].transform.SetAsFirstSibling();
			entries[i].gameObject.SetActive(false);
		}

		this.gameObject.SetActive(false);
	}

	public void OnEnable()
	{
		ModManager.Instance.ReloadModMetaData();
		installedMods = ModManager.Instance.InstalledModInfos.Values.ToList<ModInfo>();

		allSubscribedMods = AbstractServices.Instance.GetSubscribedMods();

		// Union removes duplicates by ModInfo equality, so a mod both installed and subscribed
		// appears once only if those objects compare equal.
		fullListOfMods = installedMods.Union(allSubscribedMods).ToList<ModInfo>();
		fullListOfMods.Sort((a, b) => a.Title.CompareTo(b.Title));
		ShowMods();
	}

	protected ManageModEntry CreateButton()
	{
		ManageModEntry entry = Instantiate<ManageModEntry>(InstalledModEntryPrefab, ListLayoutParent.transform);

		entry.transform.localPosition = Vector3.zero;

		entry.ToggleButton.Parent = selectable;
		entry.ViewDetailsButton.Parent = selectable;

		return entry;
	}


	public override void SetupSelection()
	{
		base.SetupSelection();

		List<Selectable> children = new List<Selectable>();

		// figure out if we have more than 1/2
		int numActiveEntries = 0;
		for (int i = 0; i < entries.Count; i++)
		{
			if (entries[i].gameObject.activeSelf)
			{
				numActiveEntries++;
			}
		}
		int halfEntriesNum = NUM_ENTRIES_PER_PAGE / 2;

		// More than seven visible rows switches to two columns; each grid row then holds four
		// buttons, from row i and row i+7.
		bool useTwoColumns = (numActiveEntries > halfEntriesNum);
		if (useTwoColumns)
		{
			// two columns
			selectable.ChildRowLength = 4;

			for (int i = 0; i < halfEntriesNum; i++)
			{
				if (entries[i].gameObject.activeSelf)
				{
					children.Add(entries[i].ToggleButton);
					children.Add(entries[i].ViewDetailsButton);
				}

				int nextIndex = i + halfEntriesNum;
				if (entries[nextIndex].gameObject.activeSelf)
				{
					children.Add(entries[nextIndex].ToggleButton);
					children.Add(entries[nextIndex].ViewDetailsButton);
				}
				else
				{
					// Nulls pad the grid row so it keeps four columns when the right-hand row is
					// hidden.
					children.Add(null);
					children.Add(null);
				}
			}
		}
		else
		{
			// one column
			selectable.ChildRowLength = 2;

			for (int i = 0; i < entries.Count; i++)
			{
				if (entries[i].gameObject.activeSelf)
				{
					children.Add(entries[i].ToggleButton);
					children.Add(entries[i].ViewDetailsButton);
				}
			}
		}

		// I know this is redundant, just want to keep the code readable
		if (HasPrevPage())
		{
			children.Add(PrevButton);
			PrevButton.gameObject.SetActive(true);
		}
		else
		{
			// A hidden page button leaves a null slot and is deselected first, so selection is not
			// left on an inactive button.
			children.Add(null);
			PrevButton.HandleDeselect(null);
			PrevButton.gameObject.SetActive(false);
		}

		if (HasNextPage())
		{
			children.Add(NextButton);
			NextButton.gameObject.SetActive(true);
		}
		else
		{
			children.Add(null);
			NextButton.HandleDeselect(null);
			NextButton.gameObject.SetActive(false);
		}


		// In two columns the page buttons fill only half of a four-wide row, so two nulls complete
		// it and Back starts a new row.
		if (useTwoColumns)
		{
			children.Add(null);
			children.Add(null);
		}

		children.Add(BackButton);

		selectable.Children = children.ToArray();
		selectable.Init();


		KTInputManager.Instance.RootSelectable = this.GetComponent<Selectable>();
		KTInputManager.Instance.SelectRootDefault();
	}


	protected void ShowMods()
	{
		int numAvailableMods = fullListOfMods.Count;

		// Snaps the start to a page boundary. With 30 mods and a start of 20, the clamp keeps 20
		// and 20/14*14 gives 14, so the page shows 15-28 of 30. With no mods the clamp yields -1,
		// and integer division turns that back into 0.
		startingEntryIndex = Mathf.Clamp(startingEntryIndex, 0, numAvailableMods - 1);
		startingEntryIndex = (startingEntryIndex / NUM_ENTRIES_PER_PAGE) * NUM_ENTRIES_PER_PAGE;

		int entriesShownMin = startingEntryIndex + 1;
		int entriesShownMax = Mathf.Min(numAvailableMods, startingEntryIndex + NUM_ENTRIES_PER_PAGE);

		if (numAvailableMods > 0)
		{
			Status.text = string.Format("{0}-{1} of {2}", entriesShownMin, entriesShownMax, numAvailableMods);
		}
		else
		{
			Status.text = "No installed mods found.";
		}


		for (int i = 0; i < entries.Count; i++)
		{
			int entryIndex = startingEntryIndex + i;

			if (entryIndex < fullListOfMods.Count)
			{
				entries[i].gameObject.SetActive(true);
				entries[i].SetData(fullListOfMods[entryIndex]);
			}
			else
			{
				entries[i].gameObject.SetActive(false);
			}
		}

		// force the content to resize itself
		ListLayoutParent.SetActive(false);
		ListLayoutParent.SetActive(true);

		SetupSelection();
	}

	protected bool HasNextPage()
	{
		return ((startingEntryIndex + NUM_ENTRIES_PER_PAGE) < fullListOfMods.Count);
	}


	protected bool NextPage()
	{
		if (HasNextPage())
		{
			// From a start of 14 with 30 mods, 28 < 30, so the start moves to 28 and the last page
			// shows 29-30.
			startingEntryIndex = Mathf.Min(fullListOfMods.Count - 1, startingEntryIndex + NUM_ENTRIES_PER_PAGE);
			ShowMods();

			if (!NextButton.gameObject.activeSelf && PrevButton.gameObject.activeSelf)
			{
				// this way we never lose selection if we lpage to the end
				KTInputManager.Instance.Select(PrevButton);
			}
		}

		return false;
	}

	protected bool HasPrevPage()
	{
		// After ShowMods, page starts are multiples of 14, so this is true from the second page
		// on.
		return startingEntryIndex > 1;
	}

	protected bool PrevPage()
	{
		if (HasPrevPage())
		{
			startingEntryIndex = Mathf.Max(0, startingEntryIndex - NUM_ENTRIES_PER_PAGE);
			ShowMods();

			if (!PrevButton.gameObject.activeSelf && NextButton.gameObject.activeSelf)
			{
				// this way we never lose selection if we lpage to the end
				KTInputManager.Instance.Select(NextButton);
			}
		}
		return false;
	}


	

	protected bool HandleBack()
	{
		MenuManager.Instance.PopScreen(null);
		ModManagerScreenManager.Instance.ClearModDetailRequest();
		return false;
	}



}
