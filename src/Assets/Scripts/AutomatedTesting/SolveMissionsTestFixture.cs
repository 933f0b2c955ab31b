/*
 * Builds one solve test for each non-tutorial mission in the mission database, plus a default
 * freeplay test. GetTestCases pairs the untagged TestPassMission method with a TestMissionData for
 * each mission, and the runner calls the method with that argument. The [Test]-tagged
 * TestPassFreeplay comes from the base listing. Each case runs between trips to the setup room and
 * expects a defuse without strikes.
 */
using Assets.Scripts.BombBinder;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Settings;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting
{
	/// <summary>
	/// Runs a single mission through solve
	/// </summary>
	public class SolveMissionsTestFixture : TestFixture
	{
		[Setup]
		public IEnumerator GoToSetupRoom()
		{
			yield return defuseBot.GoToSetupRoom();
		}

		public override List<TestCase> GetTestCases()
		{
			// Run a test on each mission in the game
			List<TestCase> testCases = new List<TestCase>();

			// TestPassMission has no [Test] attribute, so the base listing skips it; it runs only
			// through the cases added here, each with its mission data as the argument.
			MethodInfo missionMethod = this.GetType().GetMethod("TestPassMission");
			List<TestMissionData> testMissionDatas = GenerateTestMissionData();
			foreach (TestMissionData testMissionData in testMissionDatas)
			{
				testCases.Add(new TestCase() { MethodInfo = missionMethod, Arg = testMissionData });
			}

			// Appends the attribute-tagged methods, here TestPassFreeplay, after the mission
			// cases, so all missions run before freeplay.
			testCases.AddRange(base.GetTestCases());
			return testCases;
		}

		public List<TestMissionData> GenerateTestMissionData()
		{
			// Generate a mission ID list via looping over mission sections
			List<TestMissionData> testMissionDatas = new List<TestMissionData>();
			// With no mission database the list stays empty and only the freeplay case runs.
			if (MissionManager.Instance.MissionDB != null)
			{
				TableOfContentsMetaData tableOfContents = MissionManager.Instance.MissionDB.TableOfContents;
				foreach (SectionMetaData sectionMetaData in tableOfContents.Sections)
				{
					foreach (string missionID in sectionMetaData.MissionIDs)
					{
						// Tutorial missions are skipped, so they get no solve case.
						if (!MissionManager.Instance.GetMission(missionID).IsTutorial)
						{
							TestMissionData testMissionData = new TestMissionData()
							{
								MissionID = missionID,
								OverrideBombSeed = true,
								RequestedBombSeed = 1
							};
							testMissionDatas.Add(testMissionData);
						}
					}
				}
			}
			return testMissionDatas;
		}

		public IEnumerator TestPassMission(TestMissionData missionData)
		{
			// All these cases share one method name, so the report is renamed per mission, e.g.
			// TestPass_ followed by the mission ID.
			report.Name = string.Format("TestPass_{0}", missionData.MissionID);
			yield return defuseBot.StartMission(missionData);
			yield return defuseBot.WaitForState(SceneManager.State.Gameplay);
			yield return defuseBot.SolveBomb();
			yield return defuseBot.WaitForState(SceneManager.State.PostGame);
			TestCheck.RoundResult(GameResultEnum.Defused);
			TestCheck.NumStrikes(0);
		}

		[Test]
		public IEnumerator TestPassFreeplay()
		{
			yield return defuseBot.StartMission(new TestMissionData()
			{
				MissionID = FreeplayMissionGenerator.FREEPLAY_MISSION_ID,
				FreeplaySettings = FreeplaySettings.CreateDefaultFreeplaySettings(),
				OverrideBombSeed = true,
				RequestedBombSeed = 1
			});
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
