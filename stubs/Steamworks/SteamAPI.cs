// Stand-in for the Steamworks API (Steam client and Workshop): start-up, the call results, and the
// Workshop catalogue it answers from (a JSON file named by the environment variable STEAM_CATALOGUE).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Steamworks
{
	public static class SteamAPI
	{
		public const string CatalogueVariable = "STEAM_CATALOGUE";

		internal static Catalogue Catalogue;
		private static ulong lastCall;
		private static readonly Dictionary<ulong, object> results = new Dictionary<ulong, object>();
		private static readonly Dictionary<ulong, Action<object>> listeners = new Dictionary<ulong, Action<object>>();

		// Steam runs only when the catalogue file exists.
		public static bool Init()
		{
			string path = Environment.GetEnvironmentVariable(CatalogueVariable);
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return false;
			}
			Catalogue = JsonConvert.DeserializeObject<Catalogue>(File.ReadAllText(path)) ?? new Catalogue();
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			foreach (CatalogueItem item in Catalogue.Items)
			{
				if (!string.IsNullOrEmpty(item.Folder))
				{
					item.Folder = Path.GetFullPath(Path.Combine(dir, item.Folder));
				}
			}
			return true;
		}

		public static void Shutdown()
		{
			Catalogue = null;
			results.Clear();
			listeners.Clear();
		}

		// Delivers the answers of earlier calls to their CallResults.
		public static void RunCallbacks()
		{
			foreach (ulong call in listeners.Keys.Where(results.ContainsKey).ToList())
			{
				object result = results[call];
				results.Remove(call);
				// A listener that an earlier callback of this pass cancelled gets nothing.
				Action<object> listener;
				if (listeners.TryGetValue(call, out listener))
				{
					listeners.Remove(call);
					listener(result);
				}
			}
		}

		internal static SteamAPICall_t Answer(object result)
		{
			results[++lastCall] = result;
			return new SteamAPICall_t(lastCall);
		}

		internal static void Listen(SteamAPICall_t call, Action<object> listener)
		{
			listeners[call.m_SteamAPICall] = listener;
		}

		internal static void Forget(SteamAPICall_t call)
		{
			listeners.Remove(call.m_SteamAPICall);
		}

		internal static CatalogueItem Find(PublishedFileId_t id)
		{
			return Catalogue == null ? null : Catalogue.Items.FirstOrDefault(i => i.Id == id.m_PublishedFileId);
		}
	}

	// Hands the answer of a call to its delegate at a later SteamAPI.RunCallbacks.
	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private APIDispatchDelegate func;
		private SteamAPICall_t call;

		public CallResult(APIDispatchDelegate func)
		{
			this.func = func;
		}

		public void Set(SteamAPICall_t hAPICall)
		{
			Cancel();
			call = hAPICall;
			SteamAPI.Listen(call, r => func((T)r, false));
		}

		public void Cancel()
		{
			SteamAPI.Forget(call);
		}
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID()
		{
			return new CSteamID(Catalogue.UserID);
		}
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID()
		{
			return new AppId_t(SteamAPI.Catalogue.AppID);
		}
	}

	public static class SteamFriends
	{
		// The author names of the catalogue, by the owner IDs its items answer with.
		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			CatalogueItem item = SteamAPI.Catalogue.Items.FirstOrDefault(i => SteamAPI.Catalogue.OwnerOf(i) == steamIDFriend.m_SteamID);
			return item == null ? "[unknown]" : item.Author;
		}
	}

#pragma warning disable CS0649 // fields set from the catalogue file
	internal class Catalogue
	{
		public const ulong UserID = 76561197960265729;

		public uint AppID;
		// An EResult that every UGC query answers with (to play a failing Steam).
		public EResult QueryResult = EResult.k_EResultOK;
		public List<CatalogueItem> Items = new List<CatalogueItem>();

		public ulong OwnerOf(CatalogueItem item)
		{
			List<string> authors = Items.Select(i => i.Author).Distinct().ToList();
			return UserID + 1 + (ulong)authors.IndexOf(item.Author);
		}
	}

	internal class CatalogueItem
	{
		public ulong Id;
		public string Title = "";
		public string Author = "";
		public string Description = "";
		public List<string> Tags = new List<string>();
		public bool Collection;
		public uint VotesUp;
		public uint VotesDown;
		public uint Created;
		public uint Updated;
		// When the user favourited it.
		public uint Added;
		public List<ulong> Children = new List<ulong>();
		public bool Subscribed;
		public bool Installed;
		public string Folder;
		public int Size;
		public bool Downloading;
		public bool DownloadPending;
		public ulong BytesDownloaded;
		public ulong BytesTotal;
		public bool Favorited;
		// "up", "down" or none.
		public string Vote;
		public string Preview;

		public float Score
		{
			get { return VotesUp + VotesDown == 0 ? 0f : (float)VotesUp / (VotesUp + VotesDown); }
		}
	}
}
