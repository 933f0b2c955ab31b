using System.Collections.Generic;
using Assets.Scripts.Mods;

namespace Assets.Scripts.Services
{
	/// <summary>
	/// Services without an online platform (Steam not running): local mods only, no Workshop.
	/// </summary>
	public class ServicesLocal : AbstractServices
	{
		public override ModInfo.ModSourceEnum GetModSource()
		{
			return ModInfo.ModSourceEnum.Invalid;
		}

		public override bool SupportsWorkshop()
		{
			return false;
		}

		public override List<string> GetModFolders()
		{
			return new List<string>();
		}

		public override List<ModInfo> GetSubscribedMods()
		{
			return new List<ModInfo>();
		}
	}
}
