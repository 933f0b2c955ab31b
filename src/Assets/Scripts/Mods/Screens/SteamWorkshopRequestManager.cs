using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;

namespace Assets.Scripts.Mods.Screens
{
	/// <summary>
	/// Asks the Workshop for mod details, pages of items and previews, and keeps the details and previews it answered.
	/// </summary>
	public class SteamWorkshopRequestManager : MonoBehaviour
	{
		public static SteamWorkshopRequestManager Instance { get; protected set; }

		protected Dictionary<ulong, ModInfo> modInfoCache = new Dictionary<ulong, ModInfo>();
		protected Dictionary<ulong, Texture2D> previewCache = new Dictionary<ulong, Texture2D>();

		private void Awake()
		{
			Instance = this;
		}

		public ModInfo GetCachedModInfo(ulong publishedFileID)
		{
			ModInfo modInfo;
			return modInfoCache.TryGetValue(publishedFileID, out modInfo) ? modInfo : null;
		}

		public void InvalidateCache(PublishedFileId_t fileID)
		{
			modInfoCache.Remove(fileID.m_PublishedFileId);
		}

		/// <summary>
		/// The item's details with its child items' titles, from the cache or else from the Workshop.
		/// </summary>
		public void RequestModDetails(ulong publishedFileID, Action<EResult, ModInfo> callback)
		{
			ModInfo cached = GetCachedModInfo(publishedFileID);
			if (cached != null)
			{
				callback(EResult.k_EResultOK, cached);
				return;
			}
			QueryDetails(new[] { new PublishedFileId_t(publishedFileID) }, (result, modInfos) =>
			{
				ModInfo modInfo = result == EResult.k_EResultOK ? modInfos[0] : null;
				if (modInfo == null || modInfo.SteamInfo.ChildItems.Count == 0)
				{
					Answer(result, modInfo, callback);
					return;
				}
				QueryDetails(modInfo.SteamInfo.ChildItems.Select(c => c.FileID).ToArray(), (childResult, children) =>
				{
					for (int i = 0; i < children.Count; i++)
					{
						modInfo.SteamInfo.ChildItems[i].Title = children[i].Title;
					}
					Answer(childResult, modInfo, callback);
				});
			});
		}

		protected void Answer(EResult result, ModInfo modInfo, Action<EResult, ModInfo> callback)
		{
			if (result == EResult.k_EResultOK)
			{
				modInfoCache[modInfo.SteamInfo.PublishedFileID] = modInfo;
			}
			callback(result, modInfo);
		}

		protected void QueryDetails(PublishedFileId_t[] fileIDs, Action<EResult, List<ModInfo>> callback)
		{
			SteamWorkshopQuery.Send(SteamUGC.CreateQueryUGCDetailsRequest(fileIDs, (uint)fileIDs.Length), (results, total, modInfos) => callback(SteamWorkshopQuery.FirstFailure(results), modInfos));
		}

		/// <summary>
		/// All items of the type with any of the tags, in the order asked for: the page of 50 that holds startIndex.
		/// </summary>
		public Component QueryAllUGC(EUGCQuery queryType, EUGCMatchingUGCType itemType, List<string> requiredTags, uint startIndex, Action<List<EResult>, uint, List<ModInfo>> callback)
		{
			AppId_t appID = SteamUtils.GetAppID();
			return Send(SteamUGC.CreateQueryAllUGCRequest(queryType, itemType, appID, appID, GetPage(startIndex)), requiredTags, callback);
		}

		/// <summary>
		/// The player's own list of the type (such as the favourites) with any of the tags: the page of 50 that holds
		/// startIndex.
		/// </summary>
		public GameObject QueryUserUGC(EUserUGCList listType, EUGCMatchingUGCType itemType, EUserUGCListSortOrder sortOrder, List<string> requiredTags, uint startIndex, Action<List<EResult>, uint, List<ModInfo>> callback)
		{
			AppId_t appID = SteamUtils.GetAppID();
			return Send(SteamUGC.CreateQueryUserUGCRequest(SteamUser.GetSteamID().GetAccountID(), listType, itemType, sortOrder, appID, appID, GetPage(startIndex)), requiredTags, callback).gameObject;
		}

		/// <summary>
		/// The page (from 1) of 50 results that holds the index (from 0).
		/// </summary>
		public static uint GetPage(uint startIndex)
		{
			return startIndex / SteamUGC.kNumUGCResultsPerPage + 1;
		}

		protected SteamWorkshopQuery Send(UGCQueryHandle_t handle, List<string> requiredTags, Action<List<EResult>, uint, List<ModInfo>> callback)
		{
			if (requiredTags != null)
			{
				foreach (string tag in requiredTags)
				{
					SteamUGC.AddRequiredTag(handle, tag);
				}
			}
			SteamUGC.SetMatchAnyTag(handle, true);
			return SteamWorkshopQuery.Send(handle, callback);
		}

		/// <summary>
		/// Downloads the item's preview (here: reads the file the URL names) a frame later, asking for the URL
		/// first when none is given; the placeholder if there is none.
		/// </summary>
		public void GetPreviewTexture(PublishedFileId_t fileID, string previewURL, Action<Texture2D, string> callback)
		{
			StartCoroutine(DownloadPreview(fileID, previewURL, callback));
		}

		protected IEnumerator DownloadPreview(PublishedFileId_t fileID, string previewURL, Action<Texture2D, string> callback)
		{
			Texture2D texture;
			if (!previewCache.TryGetValue(fileID.m_PublishedFileId, out texture))
			{
				string url = previewURL;
				bool known = url != null;
				if (!known)
				{
					RequestModDetails(fileID.m_PublishedFileId, (result, modInfo) =>
					{
						url = modInfo != null ? modInfo.PreviewTextureURL : null;
						known = true;
					});
				}
				yield return new WaitUntil(() => known);
				yield return null;
				texture = new Texture2D(2, 2);
				if (url == null || !File.Exists(url) || !texture.LoadImage(File.ReadAllBytes(url)))
				{
					texture = ModManager.Instance.PlaceHolderTexture;
				}
				previewCache[fileID.m_PublishedFileId] = texture;
			}
			callback(texture, previewURL);
		}
	}
}
