using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Missions;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.Progression
{
	/// <summary>
	/// The player's progress, kept as JSON in the persistent data folder: the game overview watched, the verification
	/// and the controls tutorial done, the missions completed.
	/// </summary>
	public class ProgressionManager
	{
		public static ProgressionManager Instance { get; protected set; } = new ProgressionManager();

		public bool WatchedOverview;
		public bool Verified;
		public bool TutorialDone;
		public List<string> CompletedMissions = new List<string>();

		protected static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "progression.json"); }
		}

		/// <summary>
		/// Reads the progress of the profile in persistentDataPath (a new profile when there is none).
		/// </summary>
		public static void Load()
		{
			Instance = File.Exists(FilePath) ? JsonConvert.DeserializeObject<ProgressionManager>(File.ReadAllText(FilePath)) : new ProgressionManager();
		}

		public void Save()
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(this));
		}

		public bool HasWatchedGameOverview()
		{
			return WatchedOverview;
		}

		public bool IsUnlockDone()
		{
			return WatchedOverview && Verified && TutorialDone;
		}

		public bool IsMissionCompleted(string missionID)
		{
			if (missionID == MissionManager.GAME_OVERVIEW_MISSION_ID)
			{
				return WatchedOverview;
			}
			return missionID == MissionManager.CONTROLS_TUTORIAL_MISSION_ID ? TutorialDone : CompletedMissions.Contains(missionID);
		}

		/// <summary>
		/// A mission is unlocked when the one before it in its table of contents section is completed; the first of
		/// each section is open.
		/// </summary>
		public bool IsMissionUnlocked(string missionID)
		{
			foreach (SectionMetaData section in MissionManager.Instance.MissionDB.TableOfContents.Sections)
			{
				int i = section.MissionIDs.IndexOf(missionID);
				if (i >= 0)
				{
					return i == 0 || IsMissionCompleted(section.MissionIDs[i - 1]);
				}
			}
			return false;
		}

		public void CompleteMission(string missionID)
		{
			if (!CompletedMissions.Contains(missionID))
			{
				CompletedMissions.Add(missionID);
				Save();
			}
		}
	}
}
