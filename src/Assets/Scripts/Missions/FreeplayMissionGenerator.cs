using Assets.Scripts.Settings;

namespace Assets.Scripts.Missions
{
	/// <summary>
	/// Makes the mission that the freeplay device's settings describe.
	/// </summary>
	public class FreeplayMissionGenerator
	{
		public static string FREEPLAY_MISSION_ID = "freeplay";

		public static Mission Generate(FreeplaySettings settings)
		{
			return new Mission
			{
				ID = FREEPLAY_MISSION_ID,
				TimeLimit = settings.Time,
				ModuleCount = settings.ModuleCount,
				HasNeedy = settings.HasNeedy,
				NumStrikes = settings.IsHardCore ? 1 : 3,
				OnlyMods = settings.OnlyMods
			};
		}
	}
}
