using System;

namespace Assets.Scripts.Settings
{
	/// <summary>
	/// The freeplay device's choices for a bomb.
	/// </summary>
	[Serializable]
	public class FreeplaySettings
	{
		public float Time;
		public int ModuleCount;
		public bool HasNeedy;
		public bool IsHardCore;
		public bool OnlyMods;

		public static FreeplaySettings CreateDefaultFreeplaySettings()
		{
			// Time 300, three modules and a needy module; IsHardCore and OnlyMods stay false.
			return new FreeplaySettings { Time = 300f, ModuleCount = 3, HasNeedy = true };
		}

		public override string ToString()
		{
			return string.Format("Time: {0} Modules: {1} Needy: {2} HardCore: {3} OnlyMods: {4}", Time, ModuleCount, HasNeedy, IsHardCore, OnlyMods);
		}
	}
}
