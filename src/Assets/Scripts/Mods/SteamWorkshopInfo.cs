using System.Collections.Generic;
using Assets.Scripts.Mods.Screens;

namespace Assets.Scripts.Mods
{
	public class SteamWorkshopInfo
	{
		public ulong PublishedFileID;

		/// <summary>
		/// Starts empty, not null, so its Count can be read at once.
		/// </summary>
		public List<SteamItem> ChildItems = new List<SteamItem>();
	}
}
