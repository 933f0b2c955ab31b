/*
 * Shows one Workshop item and fills it from two asynchronous Steam answers, a preview texture and
 * the user's vote. SetData must run before any refresh, since both requests and both callbacks
 * read modInfo; each callback writes only while the entry exists and still shows the item it asked
 * about.
 */
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One Workshop item in the browser: title, author, preview and the player's vote; selecting it opens its details.
/// </summary>
public class WorkshopBrowserEntry : MonoBehaviour
{
	public TextMeshProUGUI Title;
	public TextMeshProUGUI Author;
	public TextMeshProUGUI Vote;
	public RawImage PreviewImage;

	protected ModInfo modInfo;
	protected CallResult<GetUserItemVoteResult_t> voteResult;

	protected void Awake()
	{
		GetComponent<Selectable>().OnInteract += ViewDetails;
		voteResult = new CallResult<GetUserItemVoteResult_t>(OnUserVote);
	}

	public void SetData(ModInfo modInfo)
	{
		this.modInfo = modInfo;
		Title.text = modInfo.Title;
		Author.text = modInfo.Author;
		PreviewImage.texture = null;
		SteamWorkshopRequestManager.Instance.GetPreviewTexture(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID), modInfo.PreviewTextureURL, OnPreviewTextureDownloaded);
		RefreshUserVote();
	}

	public void RefreshUserVote()
	{
		Vote.text = string.Empty;
		// Setting the CallResult again drops the listener for an earlier vote query of this entry,
		// so only the latest answer reaches OnUserVote.
		voteResult.Set(SteamUGC.GetUserItemVote(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID)));
	}

	protected void OnUserVote(GetUserItemVoteResult_t result, bool ioFailure)
	{
		if (this != null && result.m_nPublishedFileId.m_PublishedFileId == modInfo.SteamInfo.PublishedFileID)
		{
			// An up vote wins over a down vote; neither leaves the text empty.
			Vote.text = result.m_bVotedUp ? "Voted up" : result.m_bVotedDown ? "Voted down" : string.Empty;
		}
	}

	private void OnPreviewTextureDownloaded(Texture2D texture, string previewURL)
	{
		if (this != null && previewURL == modInfo.PreviewTextureURL)
		{
			SteamWorkshopUtil.SetPreviewImagePreservingAspectRatio(PreviewImage, texture);
		}
	}

	protected bool ViewDetails()
	{
		ModManagerScreenManager.Instance.OpenModDetailScreen(modInfo);
		return false;
	}
}
