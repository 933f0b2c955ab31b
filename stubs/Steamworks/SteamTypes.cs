// Stand-in for the Steamworks API (Steam client and Workshop): its enums, IDs and result structs.
namespace Steamworks
{
	public enum EResult { k_EResultOK = 1, k_EResultFail = 2, k_EResultFileNotFound = 9 }

	/// <summary>
	/// Unlike Steamworks, this stub's EItemState lacks the LegacyItem (2) and NeedsUpdate (8)
	/// flags, so they never appear.
	/// </summary>
	[System.Flags]
	public enum EItemState { k_EItemStateNone = 0, k_EItemStateSubscribed = 1, k_EItemStateInstalled = 4, k_EItemStateDownloading = 16, k_EItemStateDownloadPending = 32 }

	public enum EUGCQuery { k_EUGCQuery_RankedByVote = 0, k_EUGCQuery_RankedByPublicationDate = 1 }

	public enum EUGCMatchingUGCType { k_EUGCMatchingUGCType_Items = 0, k_EUGCMatchingUGCType_Collections = 3 }

	public enum EUserUGCList { k_EUserUGCList_Favorited = 5 }

	public enum EUserUGCListSortOrder { k_EUserUGCListSortOrder_LastUpdatedDesc = 3, k_EUserUGCListSortOrder_SubscriptionDateDesc = 4, k_EUserUGCListSortOrder_VoteScoreDesc = 5 }

	public struct PublishedFileId_t
	{
		public ulong m_PublishedFileId;
		public PublishedFileId_t(ulong value) { m_PublishedFileId = value; }
		public static explicit operator PublishedFileId_t(ulong value) { return new PublishedFileId_t(value); }
		public override string ToString() { return m_PublishedFileId.ToString(); }
	}

	public struct SteamAPICall_t
	{
		public ulong m_SteamAPICall;
		public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
	}

	public struct UGCQueryHandle_t
	{
		public ulong m_UGCQueryHandle;
		public UGCQueryHandle_t(ulong value) { m_UGCQueryHandle = value; }
	}

	public struct AppId_t
	{
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
	}

	public struct AccountID_t
	{
		public uint m_AccountID;
		public AccountID_t(uint value) { m_AccountID = value; }
	}

	public struct CSteamID
	{
		public ulong m_SteamID;
		public CSteamID(ulong value) { m_SteamID = value; }
		public AccountID_t GetAccountID() { return new AccountID_t((uint)m_SteamID); }
	}

	public struct SteamUGCDetails_t
	{
		public PublishedFileId_t m_nPublishedFileId;
		public EResult m_eResult;
		public string m_rgchTitle;
		public string m_rgchDescription;
		public ulong m_ulSteamIDOwner;
		public int m_nFileSize;
		public uint m_unNumChildren;
	}

	public struct SteamUGCQueryCompleted_t
	{
		public UGCQueryHandle_t m_handle;
		public EResult m_eResult;
		public uint m_unNumResultsReturned;
		public uint m_unTotalMatchingResults;
	}

	public struct RemoteStorageSubscribePublishedFileResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
	}

	public struct RemoteStorageUnsubscribePublishedFileResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
	}

	public struct GetUserItemVoteResult_t
	{
		public PublishedFileId_t m_nPublishedFileId;
		public EResult m_eResult;
		public bool m_bVotedUp;
		public bool m_bVotedDown;
	}
}
