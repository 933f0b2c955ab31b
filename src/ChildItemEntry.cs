/*
 * Shows one Steam Workshop child item's title and a subscribed marker: SetData stores the item's
 * id, and RefreshSubscribedStatus rereads Steam's item state so callers can update the marker
 * again later.
 */
using Steamworks;
using TMPro;
using UnityEngine;

public class ChildItemEntry : MonoBehaviour
{
	public TextMeshProUGUI Title;
	public GameObject Subscribed;


	protected PublishedFileId_t fileID;

	public void SetData(Assets.Scripts.Mods.Screens.SteamItem childItem)
	{
		fileID = childItem.FileID;
		Title.text = childItem.Title;

		RefreshSubscribedStatus();
	}

	public void RefreshSubscribedStatus()
	{
		EItemState itemState = (EItemState)SteamUGC.GetItemState(fileID);
		bool subscribed = (itemState & EItemState.k_EItemStateSubscribed) == EItemState.k_EItemStateSubscribed;

		Subscribed.SetActive(subscribed);
	}



}
