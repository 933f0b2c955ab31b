/*
 * Loads every mission once, when the static Instance is first created. It deserializes the
 * Missions text asset into a MissionDatabase, and lookups then search that list by ID.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.Missions
{
	/// <summary>
	/// The game's missions, read from the data file Resources/Missions.json.
	/// </summary>
	public class MissionManager
	{
		public static string GAME_OVERVIEW_MISSION_ID = "gameoverview";
		public static string CONTROLS_TUTORIAL_MISSION_ID = "controlstutorial";

		public static MissionManager Instance { get; } = new MissionManager();

		public MissionDatabase MissionDB { get; protected set; }

		protected MissionManager()
		{
			MissionDB = JsonConvert.DeserializeObject<MissionDatabase>(Resources.Load<TextAsset>("Missions").text);
		}

		public Mission GetMission(string missionID)
		{
			// Returns the first mission whose ID matches exactly, or null when none does.
			return MissionDB.Missions.Find(mission => mission.ID == missionID);
		}
	}
}
