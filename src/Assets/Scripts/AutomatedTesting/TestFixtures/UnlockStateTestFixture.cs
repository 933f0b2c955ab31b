/*
 * Runs each unlock flow as its own case between trips to the setup room. The case starts the
 * game-overview or controls-tutorial mission, waits for the Unlock state and lets the bot step
 * through the flow. It then waits until the game is back in Setup.
 */
using Assets.Scripts.Missions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting.TestFixtures
{
	/// <summary>
	/// Runs the unlock state flows
	/// * Game Overview
	/// * Gamepad Tutorial
	/// </summary>
	public class UnlockStateTestFixture : TestFixture
	{
		[Setup]
		public IEnumerator GoToSetupRoom()
		{
			yield return defuseBot.GoToSetupRoom();
		}

		[Test]
		public IEnumerator TestGameOverview()
		{
			// Only the mission ID is set; no seed or freeplay settings are requested.
			yield return defuseBot.StartMission(new TestMissionData() { MissionID = MissionManager.GAME_OVERVIEW_MISSION_ID });
			yield return defuseBot.WaitForState(SceneManager.State.Unlock);
			yield return defuseBot.HandleGameOverview();
			// Reaching Setup is the only condition checked here; no TestCheck call is made.
			yield return defuseBot.WaitForState(SceneManager.State.Setup);
		}

		[Test]
		public IEnumerator TestGamepadTutorial()
		{
			yield return defuseBot.StartMission(new TestMissionData() { MissionID = MissionManager.CONTROLS_TUTORIAL_MISSION_ID });
			yield return defuseBot.WaitForState(SceneManager.State.Unlock);
			yield return defuseBot.HandleGamepadTutorial();
			yield return defuseBot.WaitForState(SceneManager.State.Setup);
		}

		[Teardown]
		public IEnumerator Teardown()
		{
			// Go to the setup room
			yield return defuseBot.GoToSetupRoom();
		}
	}
}
