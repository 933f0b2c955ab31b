// Stand-in for the Steamworks API (Steam client and Workshop): the Workshop calls, answered from the
// catalogue (item state, install and download info, subscriptions, votes, and UGC queries filtered,
// sorted and paged 50 results a page).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
	public static class SteamUGC
	{
		public const int kNumUGCResultsPerPage = 50;

		private class Query
		{
			public Func<List<CatalogueItem>> Source;
			public uint Page;
			public List<string> Tags = new List<string>();
			public bool MatchAny;
			public bool ReturnChildren;
			public List<CatalogueItem> Results = new List<CatalogueItem>();
		}

		private static ulong lastQuery;
		private static readonly Dictionary<ulong, Query> queries = new Dictionary<ulong, Query>();

		public static uint GetItemState(PublishedFileId_t nPublishedFileID)
		{
			CatalogueItem item = SteamAPI.Find(nPublishedFileID);
			if (item == null)
			{
				return 0;
			}
			EItemState state = EItemState.k_EItemStateNone;
			if (item.Subscribed)
			{
				state |= EItemState.k_EItemStateSubscribed;
			}
			if (item.Installed)
			{
				state |= EItemState.k_EItemStateInstalled;
			}
			if (item.Downloading)
			{
				state |= EItemState.k_EItemStateDownloading;
			}
			if (item.DownloadPending)
			{
				state |= EItemState.k_EItemStateDownloadPending;
			}
			return (uint)state;
		}

		public static uint GetNumSubscribedItems()
		{
			return (uint)SteamAPI.Catalogue.Items.Count(i => i.Subscribed);
		}

		public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
		{
			uint n = 0;
			foreach (CatalogueItem item in SteamAPI.Catalogue.Items.Where(i => i.Subscribed))
			{
				if (n == cMaxEntries || n == pvecPublishedFileID.Length)
				{
					break;
				}
				pvecPublishedFileID[n++] = new PublishedFileId_t(item.Id);
			}
			return n;
		}

		public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
		{
			CatalogueItem item = SteamAPI.Find(nPublishedFileID);
			bool installed = item != null && item.Installed;
			// cchFolderSize is ignored in this stub; Steamworks writes at most that many
			// characters of the folder.
			punSizeOnDisk = installed ? (ulong)item.Size : 0;
			pchFolder = installed ? item.Folder : null;
			punTimeStamp = installed ? item.Updated : 0;
			return installed;
		}

		public static bool GetItemDownloadInfo(PublishedFileId_t nPublishedFileID, out ulong punBytesDownloaded, out ulong punBytesTotal)
		{
			CatalogueItem item = SteamAPI.Find(nPublishedFileID);
			bool known = item != null && (item.Downloading || item.DownloadPending);
			punBytesDownloaded = known ? item.BytesDownloaded : 0;
			punBytesTotal = known ? item.BytesTotal : 0;
			return known;
		}

		// Subscribing to an item not yet installed queues its download.
		public static SteamAPICall_t SubscribeItem(PublishedFileId_t nPublishedFileID)
		{
			CatalogueItem item = SteamAPI.Find(nPublishedFileID);
			if (item != null)
			{
				item.Subscribed = true;
				item.DownloadPending = !item.Installed;
			}
			return SteamAPI.Answer(new RemoteStorageSubscribePublishedFileResult_t { m_eResult = Found(item), m_nPublishedFileId = nPublishedFileID });
		}

		public static SteamAPICall_t UnsubscribeItem(PublishedFileId_t nPublishedFileID)
		{
			CatalogueItem item = SteamAPI.Find(nPublishedFileID);
			if (item != null)
			{
				item.Subscribed = false;
				item.Downloading = item.DownloadPending = false;
			}
			return SteamAPI.Answer(new RemoteStorageUnsubscribePublishedFileResult_t { m_eResult = Found(item), m_nPublishedFileId = nPublishedFileID });
		}

		public static SteamAPICall_t GetUserItemVote(PublishedFileId_t nPublishedFileID)
		{
			CatalogueItem item = SteamAPI.Find(nPublishedFileID);
			string vote = item == null ? null : item.Vote;
			return SteamAPI.Answer(new GetUserItemVoteResult_t { m_nPublishedFileId = nPublishedFileID, m_eResult = Found(item), m_bVotedUp = vote == "up", m_bVotedDown = vote == "down" });
		}

		public static UGCQueryHandle_t CreateQueryAllUGCRequest(EUGCQuery eQueryType, EUGCMatchingUGCType eMatchingeMatchingUGCTypeFileType, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
		{
			// Unlike Steamworks, which matches items by creator and consumer app, this stub
			// ignores both app IDs.
			return NewQuery(unPage, () =>
			{
				IEnumerable<CatalogueItem> items = OfType(eMatchingeMatchingUGCTypeFileType);
				return (eQueryType == EUGCQuery.k_EUGCQuery_RankedByVote ? items.OrderByDescending(i => i.Score).ThenByDescending(i => i.VotesUp) : items.OrderByDescending(i => i.Created)).ToList();
			});
		}

		// The one user's lists; another account's are empty.
		public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType, EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
		{
			return NewQuery(unPage, () =>
			{
				IEnumerable<CatalogueItem> items = OfType(eMatchingUGCType).Where(i => i.Favorited && unAccountID.m_AccountID == SteamUser.GetSteamID().GetAccountID().m_AccountID);
				switch (eSortOrder)
				{
				case EUserUGCListSortOrder.k_EUserUGCListSortOrder_LastUpdatedDesc:
					return items.OrderByDescending(i => i.Updated).ToList();
				case EUserUGCListSortOrder.k_EUserUGCListSortOrder_VoteScoreDesc:
					return items.OrderByDescending(i => i.Score).ThenByDescending(i => i.VotesUp).ToList();
				default:
					return items.OrderByDescending(i => i.Added).ToList();
				}
			});
		}

		// Details of the given items, in the given order; an unknown ID answers FileNotFound.
		public static UGCQueryHandle_t CreateQueryUGCDetailsRequest(PublishedFileId_t[] pvecPublishedFileID, uint unNumPublishedFileIDs)
		{
			return NewQuery(1, () => pvecPublishedFileID.Take((int)unNumPublishedFileIDs).Select(id => SteamAPI.Find(id) ?? new CatalogueItem { Id = id.m_PublishedFileId, Title = null }).ToList());
		}

		public static bool AddRequiredTag(UGCQueryHandle_t handle, string pTagName)
		{
			// Here and in the setters below, an unknown handle throws KeyNotFoundException in this
			// stub; Steamworks returns false.
			queries[handle.m_UGCQueryHandle].Tags.Add(pTagName);
			return true;
		}

		public static bool SetMatchAnyTag(UGCQueryHandle_t handle, bool bMatchAnyTag)
		{
			queries[handle.m_UGCQueryHandle].MatchAny = bMatchAnyTag;
			return true;
		}

		public static bool SetReturnChildren(UGCQueryHandle_t handle, bool bReturnChildren)
		{
			queries[handle.m_UGCQueryHandle].ReturnChildren = bReturnChildren;
			return true;
		}

		// Answers the query's page of matching results, or the catalogue's QueryResult if that is not OK.
		public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
		{
			Query query = queries[handle.m_UGCQueryHandle];
			EResult result = SteamAPI.Catalogue.QueryResult;
			List<CatalogueItem> matches = new List<CatalogueItem>();
			if (result == EResult.k_EResultOK)
			{
				matches = query.Source().Where(i => query.Tags.Count == 0 || (query.MatchAny ? query.Tags.Any(i.Tags.Contains) : query.Tags.All(i.Tags.Contains))).ToList();
				query.Results = matches.Skip((int)(Math.Max(query.Page, 1) - 1) * kNumUGCResultsPerPage).Take(kNumUGCResultsPerPage).ToList();
			}
			return SteamAPI.Answer(new SteamUGCQueryCompleted_t { m_handle = handle, m_eResult = result, m_unNumResultsReturned = (uint)query.Results.Count, m_unTotalMatchingResults = (uint)matches.Count });
		}

		public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
		{
			pDetails = default(SteamUGCDetails_t);
			CatalogueItem item = Result(handle, index);
			if (item == null)
			{
				return false;
			}
			pDetails = new SteamUGCDetails_t
			{
				m_nPublishedFileId = new PublishedFileId_t(item.Id),
				m_eResult = item.Title == null ? EResult.k_EResultFileNotFound : EResult.k_EResultOK,
				m_rgchTitle = item.Title,
				m_rgchDescription = item.Description,
				m_ulSteamIDOwner = SteamAPI.Catalogue.OwnerOf(item),
				m_nFileSize = item.Size,
				m_unNumChildren = queries[handle.m_UGCQueryHandle].ReturnChildren ? (uint)item.Children.Count : 0
			};
			return true;
		}

		public static bool GetQueryUGCPreviewURL(UGCQueryHandle_t handle, uint index, out string pchURL, uint cchURLSize)
		{
			CatalogueItem item = Result(handle, index);
			// cchURLSize is ignored in this stub; Steamworks fills at most that many characters.
			pchURL = item == null ? null : item.Preview;
			return pchURL != null;
		}

		public static bool GetQueryUGCChildren(UGCQueryHandle_t handle, uint index, PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
		{
			CatalogueItem item = Result(handle, index);
			if (item == null || !queries[handle.m_UGCQueryHandle].ReturnChildren)
			{
				return false;
			}
			for (int i = 0; i < item.Children.Count && i < cMaxEntries && i < pvecPublishedFileID.Length; i++)
			{
				pvecPublishedFileID[i] = new PublishedFileId_t(item.Children[i]);
			}
			return true;
		}

		public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle)
		{
			return queries.Remove(handle.m_UGCQueryHandle);
		}

		private static UGCQueryHandle_t NewQuery(uint page, Func<List<CatalogueItem>> source)
		{
			queries[++lastQuery] = new Query { Page = page, Source = source };
			return new UGCQueryHandle_t(lastQuery);
		}

		private static IEnumerable<CatalogueItem> OfType(EUGCMatchingUGCType type)
		{
			return SteamAPI.Catalogue.Items.Where(i => i.Collection == (type == EUGCMatchingUGCType.k_EUGCMatchingUGCType_Collections));
		}

		private static CatalogueItem Result(UGCQueryHandle_t handle, uint index)
		{
			Query query;
			return queries.TryGetValue(handle.m_UGCQueryHandle, out query) && index < query.Results.Count ? query.Results[(int)index] : null;
		}

		private static EResult Found(CatalogueItem item)
		{
			return item == null ? EResult.k_EResultFileNotFound : EResult.k_EResultOK;
		}
	}
}
