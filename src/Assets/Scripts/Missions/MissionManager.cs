namespace Assets.Scripts.Missions
{
	/// <summary>
	/// The game's missions. Declared here: until the missions are loaded there is no database.
	/// </summary>
	public class MissionManager
	{
		public static string GAME_OVERVIEW_MISSION_ID = "gameoverview";
		public static string CONTROLS_TUTORIAL_MISSION_ID = "controlstutorial";

		public static MissionManager Instance { get; } = new MissionManager();

		public MissionDatabase MissionDB { get; protected set; }

		public Mission GetMission(string missionID)
		{
			return null;
		}
	}
}
