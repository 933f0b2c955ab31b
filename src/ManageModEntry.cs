/*
 * Drives one row of the mod management list. SetData binds a ModInfo, picks a preview from local
 * files, a Steam request or a placeholder, and sets the enable toggle's look. The toggle and
 * details buttons hooked in Awake either change the mod's place in ModManager's disabled list or
 * open the detail screen. For Workshop mods, Update polls Steam every frame to show download
 * progress. Rows are reused across pages, so stale tweens and late texture callbacks are filtered
 * out.
 */
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Utility;
using Steamworks;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ManageModEntry : MonoBehaviour
{
	public TextMeshProUGUI Title;
	public GameObject DownloadBar;
	public TextMeshProUGUI DownloadText;
	public RawImage PreviewImage;

	public GameObject ToggleButtonEnabled;
	public GameObject ToggleButtonDisabled;

	public Selectable ToggleButton;
	public Selectable ViewDetailsButton;

	protected ModInfo modInfo;
	protected Selectable selectable;

	protected void Awake()
	{
		selectable = GetComponent<Selectable>();

		ViewDetailsButton.OnInteract += ViewDetails;
		ToggleButton.OnInteract += ToggleMod;
	}

	void OnDestroy()
	{
		LeanTween.cancel(gameObject);
		PreviewImage.texture = null;
	}


	public void SetData(ModInfo modInfo)
	{
		this.modInfo = modInfo;
		// A reused row may still be fading in the previous mod's preview; cancelling stops that
		// tween from overwriting this mod's colour.
		LeanTween.cancel(gameObject);


		Title.text = modInfo.Title;
		if (modInfo.ModSource == ModInfo.ModSourceEnum.Local)
		{
			Texture2D localPreview = ModManager.Instance.GetLocalPreviewTexture(modInfo);
			PreviewImage.color = Color.white;
			SteamWorkshopUtil.SetPreviewImagePreservingAspectRatio(PreviewImage, localPreview);

		}
		else if (modInfo.SteamInfo != null)
		{
			PreviewImage.texture = null;
			// Black marks a preview that is still loading; OnPreviewTextureDownloaded fades it to
			// white once the texture arrives.
			PreviewImage.color = Color.black;
			SteamWorkshopRequestManager.Instance.GetPreviewTexture((PublishedFileId_t)modInfo.SteamInfo.PublishedFileID, modInfo.PreviewTextureURL, OnPreviewTextureDownloaded);
		}
		else
		{
			// dont know why the mod might not have a preview image but show a placeholder to differentiate from "loading"
			PreviewImage.texture = ModManager.Instance.PlaceHolderTexture;
			PreviewImage.color = Color.white;
		}

		// Workshop rows get their status from Update each frame, so only local mods clear it here.
		if (modInfo.ModSource == ModInfo.ModSourceEnum.Local)
		{
			SetDownloadStatus(string.Empty);
		}

		RefreshText();
	}

	/// <summary>
	/// Callback from SteamWorkshopRequestManager. Unity's overloaded != null is false once the row
	/// is destroyed, and the URL comparison drops a texture meant for a mod this row no longer
	/// shows.
	/// </summary>
	private void OnPreviewTextureDownloaded(Texture2D texture, string previewURL)
	{
		// make sure this entry didnt die while the texture was downloading
		if (this != null && modInfo != null && previewURL == modInfo.PreviewTextureURL)
		{
			// Fades from the current colour, black while loading, to white over 0.15 seconds.
			LeanTween.value(gameObject, f => PreviewImage.color = f, PreviewImage.color, Color.white, 0.15f);
			SteamWorkshopUtil.SetPreviewImagePreservingAspectRatio(PreviewImage, texture);
		}
	}

	protected bool ViewDetails()
	{
		ModManagerScreenManager.Instance.OpenModDetailScreen(modInfo);
		return false;
	}

	/// <summary>
	/// Flips the enabled state through ModManager's disabled list, keyed by FilePath, then updates
	/// the two toggle visuals.
	/// </summary>
	protected bool ToggleMod()
	{
		if (ModManager.Instance.IsModEnabled(modInfo.FilePath))
		{
			ModManager.Instance.AddModToDisabledList(modInfo.FilePath);
		}
		else
		{
			ModManager.Instance.RemoveModFromDisabledList(modInfo.FilePath);
		}

		RefreshText();

		return false;
	}

	protected void RefreshText()
	{
		bool enabled = ModManager.Instance.IsModEnabled(modInfo.FilePath);

		ToggleButtonEnabled.SetActive(enabled);
		ToggleButtonDisabled.SetActive(!enabled);
	}

	protected void Update()
	{
		if (modInfo.ModSource == ModInfo.ModSourceEnum.SteamWorkshop)
		{
			EItemState itemState = (EItemState)SteamUGC.GetItemState(new Steamworks.PublishedFileId_t(modInfo.SteamInfo.PublishedFileID));

			// Downloading wins; an item that is neither downloading nor installed shows Download
			// Pending, and an installed idle item hides the bar.
			if ((itemState & EItemState.k_EItemStateDownloading) == EItemState.k_EItemStateDownloading)
			{
				ulong punBytesDownloaded;
				ulong punBytesTotal;
				SteamUGC.GetItemDownloadInfo(new Steamworks.PublishedFileId_t(modInfo.SteamInfo.PublishedFileID), out punBytesDownloaded, out punBytesTotal);
				
				SetDownloadStatus(string.Format("Downloading: {0}/{1}", Util.FormatFileSize(punBytesDownloaded), Util.FormatFileSize(punBytesTotal)) );
			}
			else if ((itemState & EItemState.k_EItemStateInstalled) != EItemState.k_EItemStateInstalled)
			{
				SetDownloadStatus("Download Pending");
			}
			else
			{
				SetDownloadStatus(string.Empty);
			}
		}
	}
	protected void SetDownloadStatus(string status)
	{
		if (string.IsNullOrEmpty(status))
		{
			DownloadBar.gameObject.SetActive(false);
		}
		else
		{
			DownloadBar.gameObject.SetActive(true);
			DownloadText.text = status;
		}
	}

}
