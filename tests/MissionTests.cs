/*
 * Runs mission fixtures in automated-test mode and checks their reports, logs and saved progress.
 * Run starts the game on a new or an existing profile and can interfere while the game plays, then
 * waits for quit through AutomatedTests.ReportedCases. A final test calls ProgressionManager's
 * unlock rule directly.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MissionTests : IDisposable
{
	private readonly TestGame.DataFolder data = new TestGame.DataFolder();

	public void Dispose()
	{
		data.Dispose();
	}

	/// <summary>Starts the fixtures on a profile of its own (new, or through the Unlock state) and reads the report.</summary>
	private static XElement[] Run(bool newProfile, string fixtures, Action whilePlaying = null)
	{
		// The bool picks a new profile or an existing one.
		TestGame.Start(newProfile, "-automatedtests", fixtures);
		if (whilePlaying != null)
		{
			// Runs while the game plays and before the wait for quit, so it can act on the live
			// bomb.
			whilePlaying();
		}
		return AutomatedTests.ReportedCases();
	}

	[Fact]
	public void VerificationFixtureTakesANewProfileThroughOverviewKeypadAndTutorialToSetup()
	{
		XElement testCase = Assert.Single(Run(true, "VerificationTestFixture"));
		Assert.Empty(testCase.Elements("failure").Concat(testCase.Elements("error")));
		Assert.Contains("Log: SceneManager: Changing state from Transitioning to Unlock", TestGame.Log);
		// The logs show the run going Transitioning, then Unlock, then Setup.
		Assert.Contains("Log: SceneManager: Changing state from Unlock to Setup", TestGame.Log);
		Assert.Contains("Log: MenuScreen: Verification code accepted", TestGame.Log);
		// Reloads the saved progress so the check reads what the run stored.
		ProgressionManager.Load();
		Assert.True(ProgressionManager.Instance.IsUnlockDone());
	}

	[Fact]
	public void UnlockStateFixtureRunsTheOverviewAndTheTutorialFromTheBinder()
	{
		XElement[] cases = Run(false, "UnlockStateTestFixture");
		Assert.Equal(new[] { "TestGameOverview", "TestGamepadTutorial" }, cases.Select(c => (string)c.Attribute("name")));
		Assert.All(cases, c => Assert.Empty(c.Elements("failure").Concat(c.Elements("error"))));
		Assert.Contains("Log: MenuScreen: Controls tutorial: DeselectAndFinish", TestGame.Log);
	}

	[Fact]
	public void ARoundBlownUpWhileTheBotMovesFailsItsCaseAndLeavesTheNextMissionLocked()
	{
		XElement[] cases = Run(false, "SolveMissionsTestFixture", () =>
		{
			Assert.True(Player.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.CurrentState == SceneManager.State.Gameplay, 3000));
			// Waits until the bot's latest log line is a held RotateLeft, so the strikes land
			// mid-move.
			Assert.True(Player.RunUntil(() => TestGame.Log.Last().EndsWith("DoAction: RotateLeft (held=True)"), 300));
			ModulePuzzle puzzle = SceneManager.Instance.GameplayState.Bomb.BombComponents[0].GetComponent<ModulePuzzle>();
			Selectable wrong = puzzle.Buttons.First(b => b != puzzle.RightButton);
			Enumerable.Range(0, 3).ToList().ForEach(i => wrong.HandleInteract());
		});
		Assert.Equal("TestPass_firstbomb", (string)cases[0].Attribute("name"));
		Assert.StartsWith("NullReferenceException", (string)cases[0].Element("failure").Attribute("message"));
		Assert.Equal("TestPass_somethingneedy", (string)cases[1].Attribute("name"));
		// firstbomb failed, so somethingneedy is still locked and its case fails.
		Assert.Contains("Mission is locked and cannot be run right now!: somethingneedy", (string)cases[1].Element("failure").Attribute("message"));
		// The last case still passes after the earlier ones fail.
		Assert.Empty(cases.Last().Elements("failure"));
	}

	[Fact]
	public void AMissionIsUnlockedByTheOneBeforeItInItsSection()
	{
		ProgressionManager progress = new ProgressionManager();
		// A fresh profile can play the overview and firstbomb; the tutorial and somethingneedy are
		// locked.
		Assert.True(progress.IsMissionUnlocked(MissionManager.GAME_OVERVIEW_MISSION_ID));
		Assert.True(progress.IsMissionUnlocked("firstbomb"));
		Assert.False(progress.IsMissionUnlocked(MissionManager.CONTROLS_TUTORIAL_MISSION_ID));
		Assert.False(progress.IsMissionUnlocked("somethingneedy"));
		progress.WatchedOverview = true;
		progress.CompletedMissions.Add("firstbomb");
		// Watching the overview unlocks the tutorial, and completing firstbomb unlocks
		// somethingneedy but not againsttheclock, which comes after it.
		Assert.True(progress.IsMissionUnlocked(MissionManager.CONTROLS_TUTORIAL_MISSION_ID));
		Assert.True(progress.IsMissionUnlocked("somethingneedy"));
		Assert.False(progress.IsMissionUnlocked("againsttheclock"));
	}
}
