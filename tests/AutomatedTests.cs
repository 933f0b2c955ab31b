/*
 * Runs the game in its automated-test mode with a named fixture, then checks both the live bomb
 * and the JUnit-style test_report.xml that the run writes under the persistent data path.
 * StartUntilBomb starts the game and runs frames until the freeplay mission is in gameplay, and
 * ReportedCases runs until the game quits before it reads the report, so the bomb is checked first
 * and the report last. The "Engine" collection stops xunit from running these tests in parallel
 * with the other engine test classes.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Assets.Scripts.Records;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AutomatedTests : IDisposable
{
	/// <summary>
	/// xunit builds a new instance for each test, so each test gets its own DataFolder, which
	/// Dispose releases when the test ends.
	/// </summary>
	private readonly TestGame.DataFolder data = new TestGame.DataFolder();

	public void Dispose()
	{
		data.Dispose();
	}

	/// <summary>Starts the game with -automatedtests for the fixture (and options), runs frames until the freeplay bomb is in play.</summary>
	private static Bomb StartUntilBomb(params string[] fixtureAndOptions)
	{
		// The flag always goes first, then the fixture name and any options, for example {
		// "-automatedtests", "ProfilerTestFixture", "-captureprofilerdata" }.
		TestGame.Start(new[] { "-automatedtests" }.Concat(fixtureAndOptions).ToArray());
		// The null check comes first because SceneManager.Instance is still null while the loading
		// scene is up.
		Assert.True(Player.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.CurrentState == SceneManager.State.Gameplay && SceneManager.Instance.GameplayState.Mission.ID == "freeplay", 6000));
		return SceneManager.Instance.GameplayState.Bomb;
	}

	/// <summary>Runs until the game quits, then reads the test cases of test_report.xml.</summary>
	public static XElement[] ReportedCases()
	{
		// The report is read only after the game has quit, and the test fails if that doesn't
		// happen within the limit.
		Assert.True(Player.RunUntilQuit(6000));
		XElement suite = XElement.Load(Path.Combine(Application.persistentDataPath, "test_report.xml"));
		// Gives an empty array when the run reported no cases.
		return suite.Elements("testcase").ToArray();
	}

	[Fact]
	public void ProfilerFixtureSetsTheFreeplayDeviceAndTheBotDefusesTheBomb()
	{
		Bomb bomb = StartUntilBomb("ProfilerTestFixture");
		// These are the values the fixture sets up: seed 4, 11 solvable modules, about 300 seconds
		// on the timer, and modules spread over two faces.
		Assert.Equal(4, bomb.Seed);
		Assert.Equal(11, bomb.BombComponents.Count);
		Assert.All(bomb.BombComponents, c => Assert.True(c.IsSolvable));
		Assert.Equal(300f, bomb.TimeRemaining, 0.5f);
		Assert.Equal(2, bomb.BombComponents.Select(c => c.GetComponentInParent<BombFace>()).Distinct().Count());
		XElement testCase = Assert.Single(ReportedCases());
		Assert.Equal("TestPassFreeplay", (string)testCase.Attribute("name"));
		Assert.Empty(testCase.Elements("failure").Concat(testCase.Elements("error")));
		Assert.Equal(GameResultEnum.Defused, RecordManager.Instance.GetCurrentRecord().Result);
		// A null strike slot means no strike was taken.
		Assert.All(RecordManager.Instance.GetCurrentRecord().Strikes, s => Assert.Null(s));
	}

	[Fact]
	public void SolveMissionsPassesEachMissionInOrderThenTheFreeplayCaseServingTheNeedyModule()
	{
		Bomb bomb = StartUntilBomb("SolveMissionsTestFixture");
		Assert.Equal(1, bomb.Seed);
		NeedyComponent needy = Assert.Single(bomb.BombComponents.OfType<NeedyComponent>());
		Assert.True(Player.RunUntil(() => needy.IsAwake, 3000));
		// The bot has to deal with the needy module within 300 of it waking.
		Assert.True(Player.RunUntil(() => !needy.IsAwake, 300));
		XElement[] cases = ReportedCases();
		// The fixture's missions are reported in order, and the freeplay case comes last.
		Assert.Equal(new[] { "TestPass_firstbomb", "TestPass_somethingneedy", "TestPass_againsttheclock", "TestPassFreeplay" }, cases.Select(c => (string)c.Attribute("name")));
		Assert.All(cases, c => Assert.Empty(c.Elements("failure").Concat(c.Elements("error"))));
		Assert.All(RecordManager.Instance.GetCurrentRecord().Strikes, s => Assert.Null(s));
	}

	[Fact]
	public void ATitleStillShowingAfterThirtySecondsEndsTheRunWithAReport()
	{
		TestGame.Start("-automatedtests", "ProfilerTestFixture");
		// The loading overlay is shown right after start, so the run aborts without reporting any
		// case and logs the abort exception.
		LoadingOverlay.Instance.Show();
		Assert.Empty(ReportedCases());
		Assert.Contains("Exception: Exception: Something is taking too long! Abort!", TestGame.Log);
	}

	[Fact]
	public void ADetonatedRoundFailsTheFixturesRoundResultCheckWhileProfiling()
	{
		Bomb bomb = StartUntilBomb("ProfilerTestFixture", "-captureprofilerdata");
		ModulePuzzle puzzle = bomb.BombComponents[0].GetComponent<ModulePuzzle>();
		Selectable wrong = puzzle.Buttons.First(b => b != puzzle.RightButton);
		wrong.HandleInteract();
		// Two wrong presses make two strikes and don't detonate the bomb; the third one does.
		wrong.HandleInteract();
		Assert.False(bomb.HasDetonated);
		wrong.HandleInteract();
		Assert.True(bomb.HasDetonated);
		XElement testCase = Assert.Single(ReportedCases());
		Assert.Contains("check failed", (string)testCase.Element("failure").Attribute("message"));
		Assert.Contains(TestGame.Log, l => l.StartsWith("Error: ") && l.EndsWith("RoundResult check failed. Expected: Defused Actual: Exploded"));
		Assert.Equal(GameResultEnum.Exploded, RecordManager.Instance.GetCurrentRecord().Result);
		Assert.Equal(3, RecordManager.Instance.GetCurrentRecord().Strikes.Count(s => s != null));
	}

	[Fact]
	public void ACaseFailingMidMoveWhileProfilingEndsTheCaptureAndTurnsLoggingBackOn()
	{
		Bomb bomb = StartUntilBomb("ProfilerTestFixture", "-captureprofilerdata");
		// Waits until the bot is holding RotateLeft, so that the strikes land in the middle of one
		// of its moves.
		Assert.True(Player.RunUntil(() => KTInputManager.Instance.Actions.RotateLeft.IsPressed, 600));
		ModulePuzzle puzzle = bomb.BombComponents[0].GetComponent<ModulePuzzle>();
		Selectable wrong = puzzle.Buttons.First(b => b != puzzle.RightButton);
		Enumerable.Range(0, 3).ToList().ForEach(i => wrong.HandleInteract());
		Assert.StartsWith("NullReferenceException", (string)Assert.Single(ReportedCases()).Element("failure").Attribute("message"));
		// After the case fails, profiling has been switched off and the game still exits normally.
		Assert.False(UnityEngine.Profiling.Profiler.enabled);
		Assert.Contains(TestGame.Log, l => l.EndsWith("Automated testing complete. Exiting game."));
	}
}
