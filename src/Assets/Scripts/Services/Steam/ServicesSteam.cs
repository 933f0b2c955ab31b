using System.Collections.Generic;
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Steamworks;

namespace Assets.Scripts.Services.Steam
{
	/// <summary>
	/// Services through Steam: mods come from the Workshop items the player subscribed to, while
	/// Steam runs.
	/// </summary>
	public class ServicesSteam : AbstractServices
	{
		public override ModInfo.ModSourceEnum GetModSource()
		{
			return SteamManager.Initialized ? ModInfo.ModSourceEnum.SteamWorkshop : ModInfo.ModSourceEnum.Invalid;
		}

		public override bool SupportsWorkshop()
		{
			return SteamManager.Initialized;
		}

		/// <summary>
		/// The install folders of the subscribed items that are installed.
		/// </summary>
		public override List<string> GetModFolders()
		{
			List<string> list = new List<string>();
			foreach (PublishedFileId_t fileID in GetSubscribedItems())
			{
				string folder = GetInstallFolder(fileID);
				if (folder != null)
				{
					list.Add(folder);
				}
			}
			return list;
		}

		/// <summary>
		/// One ModInfo a subscribed item: the installed mod's, else the Workshop's cached one, else
		/// one holding just the ID until its details are known.
		/// </summary>
		public override List<ModInfo> GetSubscribedMods()
		{
			List<ModInfo> list = new List<ModInfo>();
			foreach (PublishedFileId_t fileID in GetSubscribedItems())
			{
				string folder = GetInstallFolder(fileID);
				ModInfo modInfo;
				if (folder == null || !ModManager.Instance.InstalledModInfos.TryGetValue(folder, out modInfo))
				{
					modInfo = SteamWorkshopRequestManager.Instance.GetCachedModInfo(fileID.m_PublishedFileId);
				}
				if (modInfo == null)
				{
					modInfo = new ModInfo
					{
						Title = fileID.ToString(),
						ModSource = ModInfo.ModSourceEnum.SteamWorkshop,
						SteamInfo = new SteamWorkshopInfo { PublishedFileID = fileID.m_PublishedFileId }
					};
				}
				list.Add(modInfo);
			}
			return list;
		}

		protected List<PublishedFileId_t> GetSubscribedItems()
		{
			if (!SteamManager.Initialized)
			{
				return new List<PublishedFileId_t>();
			}
			PublishedFileId_t[] items = new PublishedFileId_t[SteamUGC.GetNumSubscribedItems()];
			uint count = SteamUGC.GetSubscribedItems(items, (uint)items.Length);
			return new List<PublishedFileId_t>(items).GetRange(0, (int)count);
		}

		protected string GetInstallFolder(PublishedFileId_t fileID)
		{
			ulong size;
			string folder;
			uint timeStamp;
			return SteamUGC.GetItemInstallInfo(fileID, out size, out folder, 1024, out timeStamp) ? folder : null;
		}
	}
}
