/*
 * Shows one mod's details and, for a Steam Workshop mod, lets the player subscribe or unsubscribe
 * and open its child items. SetData must run before the screen is used, since every handler reads
 * modInfo; it fills the texts, decides which buttons are active and starts the preview load.
 * SetupSelection then builds navigation from the buttons SetData left active. Subscription calls
 * go to SteamUGC, and their replies come back through the two CallResult fields, after which the
 * label is read again from the item's state.
 */
using System.Collections.Generic;
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Utility;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A mod's details; for a Workshop mod, subscribing or unsubscribing and its child items.
/// </summary>
public class ModDetailScreen : MenuScreen
{
	public TextMeshProUGUI Title;
	public TextMeshProUGUI Author;
	public TextMeshProUGUI Version;
	public TextMeshProUGUI Description;
	public TextMeshProUGUI Size;
	public RawImage PreviewImage;

	public Selectable SubscribeButton;
	public TextMeshProUGUI SubscribeText;
	public Selectable ChildItemsButton;
	public Selectable BackButton;

	protected ModInfo modInfo;
	protected CallResult<RemoteStorageSubscribePublishedFileResult_t> subscribeResult;
	protected CallResult<RemoteStorageUnsubscribePublishedFileResult_t> unsubscribeResult;

	protected override void Awake()
	{
		base.Awake();
		SubscribeButton.OnInteract += HandleSubscribe;
		ChildItemsButton.OnInteract += HandleChildItems;
		BackButton.OnInteract += HandleBack;
		foreach (Selectable selectable in new[] { SubscribeButton, ChildItemsButton, BackButton })
		{
			selectable.OnCancel += HandleBack;
		}
		// The subscribe reply refreshes the label whatever its result; the unsubscribe reply goes
		// to OnUnsubscribed.
		subscribeResult = new CallResult<RemoteStorageSubscribePublishedFileResult_t>((result, ioFailure) => RefreshSubscribed());
		unsubscribeResult = new CallResult<RemoteStorageUnsubscribePublishedFileResult_t>(OnUnsubscribed);
	}

	public void SetData(ModInfo modInfo)
	{
		this.modInfo = modInfo;
		Title.text = modInfo.Title;
		Author.text = modInfo.Author;
		Version.text = modInfo.Version;
		Description.text = modInfo.ShortDescription;
		Size.text = Util.FormatFileSize((ulong)modInfo.FilesizeInBytes);
		bool workshop = modInfo.ModSource == ModInfo.ModSourceEnum.SteamWorkshop;
		SubscribeButton.gameObject.SetActive(workshop);
		// Child items need a Workshop mod with at least one child item; a local mod shows neither
		// button.
		ChildItemsButton.gameObject.SetActive(workshop && modInfo.SteamInfo.ChildItems.Count > 0);
		if (workshop)
		{
			// The old image is cleared first so an earlier mod's preview is not shown while this
			// one downloads.
			PreviewImage.texture = null;
			SteamWorkshopRequestManager.Instance.GetPreviewTexture(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID), modInfo.PreviewTextureURL, OnPreviewTextureDownloaded);
			RefreshSubscribed();
		}
		else
		{
			SteamWorkshopUtil.SetPreviewImagePreservingAspectRatio(PreviewImage, ModManager.Instance.GetLocalPreviewTexture(modInfo));
		}
	}

	private void OnPreviewTextureDownloaded(Texture2D texture, string previewURL)
	{
		// The reply is dropped if the screen's object was destroyed, or if SetData has since moved
		// to a mod with another preview URL.
		if (this != null && previewURL == modInfo.PreviewTextureURL)
		{
			SteamWorkshopUtil.SetPreviewImagePreservingAspectRatio(PreviewImage, texture);
		}
	}

	public override void SetupSelection()
	{
		base.SetupSelection();
		List<Selectable> children = new List<Selectable>();
		// Only active buttons become children, so a local mod's screen navigates to Back alone.
		foreach (Selectable button in new[] { SubscribeButton, ChildItemsButton, BackButton })
		{
			if (button.gameObject.activeSelf)
			{
				children.Add(button);
			}
		}
		Selectable selectable = GetComponent<Selectable>();
		selectable.Children = children.ToArray();
		selectable.Init();
		KTInputManager.Instance.RootSelectable = selectable;
		KTInputManager.Instance.SelectRootDefault();
	}

	protected bool IsSubscribed()
	{
		// The item state is a bit set, and only the subscribed bit is tested, so other bits such
		// as installed do not matter.
		EItemState state = (EItemState)SteamUGC.GetItemState(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID));
		return (state & EItemState.k_EItemStateSubscribed) == EItemState.k_EItemStateSubscribed;
	}

	protected void RefreshSubscribed()
	{
		SubscribeText.text = IsSubscribed() ? "Unsubscribe" : "Subscribe";
	}

	protected bool HandleSubscribe()
	{
		PublishedFileId_t fileID = new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID);
		if (IsSubscribed())
		{
			unsubscribeResult.Set(SteamUGC.UnsubscribeItem(fileID));
		}
		else
		{
			subscribeResult.Set(SteamUGC.SubscribeItem(fileID));
		}
		return false;
	}

	protected void OnUnsubscribed(RemoteStorageUnsubscribePublishedFileResult_t result, bool ioFailure)
	{
		// The mod manager hears of the removal only on a reply with no IO failure and result OK;
		// the label is refreshed in every case.
		if (!ioFailure && result.m_eResult == EResult.k_EResultOK)
		{
			ModManager.Instance.HandleUnsubscribedSteamMod(result.m_nPublishedFileId.m_PublishedFileId);
		}
		RefreshSubscribed();
	}

	protected bool HandleChildItems()
	{
		ModManagerScreenManager.Instance.OpenSteamWorkshopChildItemsPopup(modInfo);
		return false;
	}

	protected bool HandleBack()
	{
		MenuManager.Instance.PopScreen(null);
		return false;
	}
}
