using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Mods.Screens
{
	/// <summary>
	/// Asks the Workshop for mod details and keeps what it answered.
	/// </summary>
	public class SteamWorkshopRequestManager : MonoBehaviour
	{
		public static SteamWorkshopRequestManager Instance { get; protected set; }

		protected Dictionary<ulong, ModInfo> modInfoCache = new Dictionary<ulong, ModInfo>();

		private void Awake()
		{
			Instance = this;
		}

		public ModInfo GetCachedModInfo(ulong publishedFileID)
		{
			ModInfo modInfo;
			return modInfoCache.TryGetValue(publishedFileID, out modInfo) ? modInfo : null;
		}
	}
}
