/*
 * Popup that lists a mod's Workshop child items, one entry instantiated under the list parent for
 * each. Back, pressed or cancelled, pops it.
 */
using System.Collections.Generic;
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using UnityEngine;

/// <summary>
/// Lists a Workshop item's child items, each marked when subscribed.
/// </summary>
public class SteamWorkshopChildItemsPopup : MenuScreen
{
	public ChildItemEntry ChildItemEntryPrefab;
	public GameObject ListLayoutParent;
	public Selectable BackButton;

	protected List<ChildItemEntry> entries = new List<ChildItemEntry>();

	protected override void Awake()
	{
		base.Awake();
		BackButton.OnInteract += HandleBack;
		BackButton.OnCancel += HandleBack;
	}

	public void SetData(ModInfo modInfo)
	{
		// Entries from an earlier SetData are destroyed first, so each call replaces the list
		// rather than adding to it.
		foreach (ChildItemEntry entry in entries)
		{
			Destroy(entry.gameObject);
		}
		entries.Clear();
		// Entries keep the order of ChildItems, and each gets its own item's data.
		foreach (SteamItem childItem in modInfo.SteamInfo.ChildItems)
		{
			ChildItemEntry entry = Instantiate(ChildItemEntryPrefab, ListLayoutParent.transform);
			entry.SetData(childItem);
			entries.Add(entry);
		}
	}

	public override void SetupSelection()
	{
		base.SetupSelection();
		KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
		KTInputManager.Instance.SelectRootDefault();
	}

	protected bool HandleBack()
	{
		MenuManager.Instance.PopScreen(null);
		return false;
	}
}
