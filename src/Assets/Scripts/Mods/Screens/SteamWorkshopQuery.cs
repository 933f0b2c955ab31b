/*
 * Send makes a hidden object to own the query handle, registers a Steam call result and returns at
 * once. Steam later calls OnCompleted, which reads each returned item through ReadResult while the
 * handle is still open, then destroys the object and calls back. OnDestroy releases the handle, so
 * it is freed whether the answer arrived or the object was destroyed first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;

namespace Assets.Scripts.Mods.Screens
{
	/// <summary>
	/// One Workshop query on an object of its own: sends it, reads the answer into ModInfos and calls back with the
	/// query's result then each item's, the total and the ModInfos. Destroying the object first drops the answer.
	/// </summary>
	public class SteamWorkshopQuery : MonoBehaviour
	{
		protected UGCQueryHandle_t handle;
		protected CallResult<SteamUGCQueryCompleted_t> callResult;
		protected Action<List<EResult>, uint, List<ModInfo>> callback;

		public static SteamWorkshopQuery Send(UGCQueryHandle_t handle, Action<List<EResult>, uint, List<ModInfo>> callback)
		{
			SteamWorkshopQuery query = new GameObject("SteamWorkshopQuery").AddComponent<SteamWorkshopQuery>();
			query.handle = handle;
			query.callback = callback;
			// This must be set before the request is sent so that ReadResult can read each item's
			// child IDs.
			SteamUGC.SetReturnChildren(handle, true);
			query.callResult = new CallResult<SteamUGCQueryCompleted_t>(query.OnCompleted);
			query.callResult.Set(SteamUGC.SendQueryUGCRequest(handle));
			return query;
		}

		/// <summary>
		/// OK when every result is, else the first that is not.
		/// </summary>
		public static EResult FirstFailure(List<EResult> results)
		{
			// For example, [OK, OK, Fail] gives Fail. An empty list gives OK.
			return results.All(r => r == EResult.k_EResultOK) ? EResult.k_EResultOK : results.First(r => r != EResult.k_EResultOK);
		}

		protected void OnCompleted(SteamUGCQueryCompleted_t completed, bool ioFailure)
		{
			// An I/O failure is reported as Fail, ahead of the per-item results.
			List<EResult> results = new List<EResult> { ioFailure ? EResult.k_EResultFail : completed.m_eResult };
			List<ModInfo> modInfos = new List<ModInfo>();
			for (uint i = 0; i < completed.m_unNumResultsReturned; i++)
			{
				SteamUGCDetails_t details;
				SteamUGC.GetQueryUGCResult(handle, i, out details);
				results.Add(details.m_eResult);
				modInfos.Add(ReadResult(i, details));
			}
			// Every item has already been read, because OnDestroy releases the handle that
			// GetQueryUGCResult needs.
			Destroy(gameObject);
			callback(results, completed.m_unTotalMatchingResults, modInfos);
		}

		protected ModInfo ReadResult(uint index, SteamUGCDetails_t details)
		{
			string previewURL;
			SteamUGC.GetQueryUGCPreviewURL(handle, index, out previewURL, 1024);
			// The array is sized from the item's child count, so an item with no children gets an
			// empty ChildItems list.
			PublishedFileId_t[] children = new PublishedFileId_t[details.m_unNumChildren];
			SteamUGC.GetQueryUGCChildren(handle, index, children, details.m_unNumChildren);
			return new ModInfo
			{
				ID = details.m_nPublishedFileId.ToString(),
				Title = details.m_rgchTitle,
				Author = SteamFriends.GetFriendPersonaName(new CSteamID(details.m_ulSteamIDOwner)),
				ShortDescription = details.m_rgchDescription,
				FilesizeInBytes = details.m_nFileSize,
				PreviewTextureURL = previewURL,
				ModSource = ModInfo.ModSourceEnum.SteamWorkshop,
				SteamInfo = new SteamWorkshopInfo
				{
					PublishedFileID = details.m_nPublishedFileId.m_PublishedFileId,
					ChildItems = children.Select(c => new SteamItem { FileID = c }).ToList()
				}
			};
		}

		protected void OnDestroy()
		{
			// Cancelling keeps OnCompleted from running on a destroyed object.
			callResult.Cancel();
			SteamUGC.ReleaseQueryUGCRequest(handle);
		}
	}
}
