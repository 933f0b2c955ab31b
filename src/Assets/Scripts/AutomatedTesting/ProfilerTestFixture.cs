/*
 * Drives one freeplay round through the bot for profiling. Each case returns to the setup room,
 * starts a fixed freeplay bomb, waits for gameplay, solves it and waits for post-game. It then
 * checks for a defuse with no strikes and returns to the setup room.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using System.Collections;

namespace Assets.Scripts.AutomatedTesting
{
	/// <summary>
	/// Runs a single mission through solve
	/// </summary>
	public class ProfilerTestFixture : TestFixture
	{
		[Setup]
		public IEnumerator GoToSetupRoom()
		{
			yield return defuseBot.GoToSetupRoom();
		}

		[Test]
		public IEnumerator TestPassFreeplay()
		{
			// Requests seed 4 with 11 modules, 300 seconds and no needy modules, so every run asks
			// for the same seed and settings.
			TestMissionData testMissionData = new TestMissionData()
			{
				MissionID = FreeplayMissionGenerator.FREEPLAY_MISSION_ID,
				FreeplaySettings = new Settings.FreeplaySettings()
				{
					HasNeedy = false,
					IsHardCore = false,
					ModuleCount = 11,
					OnlyMods = false,
					Time = 300f,
				},
				OverrideBombSeed = true,
				RequestedBombSeed = 4
			};
			yield return defuseBot.StartMission(testMissionData);
			yield return defuseBot.WaitForState(SceneManager.State.Gameplay);
			yield return defuseBot.SolveBomb();
			yield return defuseBot.WaitForState(SceneManager.State.PostGame);
			TestCheck.RoundResult(GameResultEnum.Defused);
			TestCheck.NumStrikes(0);
		}

		[Teardown]
		public IEnumerator Teardown()
		{
			// Go to the setup room
			yield return defuseBot.GoToSetupRoom();
		}
	}
}
