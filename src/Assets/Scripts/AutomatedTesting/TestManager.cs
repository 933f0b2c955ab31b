using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.AutomatedTesting.Reports;
using Assets.Scripts.Console;
using Assets.Scripts.Records;
using Assets.Scripts.Services;
using Assets.Scripts.Stats;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting
{
	/// <summary>
	/// Runs fixtures one after another and test cases one after another, driven by callbacks: each
	/// finished fixture instance triggers the next case, and each finished fixture type triggers
	/// the next type.
	/// </summary>
	public class TestManager : MonoBehaviour
	{
		protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TestManager));

		/// <summary>
		/// Entry point used to run tests from outside; when not profiling, time runs 6x faster to
		/// shorten runs.
		/// </summary>
		public static void RunAutomatedTests(List<string> testFixtureNames, bool captureProfilerData, bool disableHeadTracking)
		{
			GameObject go = new GameObject("TestManager");
			TestManager manager = go.AddComponent<TestManager>();
			manager.DrawOnGUI = true;
			manager.ExitOnCompletion = true;
			manager.TestFixturesToExecute = testFixtureNames;
			manager.DisableHeadTracking = disableHeadTracking;
			manager.CaptureProfilerData = captureProfilerData;
			if (!manager.CaptureProfilerData)
			{
				manager.TimeScale = 6f;
			}
		}

		public bool ExitOnCompletion;

		[Tooltip("Write out profiler data for each test. WARNING! This writes out a LOT of data (~100s of MB per test)")]
		public bool CaptureProfilerData;

		[Tooltip("Override the head-tracking behaviour in VR by undoing the automatic changes to camera transforms.")]
		public bool DisableHeadTracking;

		public List<string> TestFixturesToExecute;
		public bool DrawOnGUI = true;
		[Range(.01f, 30f)]
		public float TimeScale = 1f;
		public static TestManager Instance;

		protected Queue<Type> testFixtureTypes = new Queue<Type>();
		protected Queue<TestCase> testCases = new Queue<TestCase>();

		protected Type currentTestFixture;
		protected TestCase currentTestCase;

		protected TestSuiteReport fullReport = new TestSuiteReport()
		{
			Name = "All Test Fixtures"
		};

		private void Awake()
		{
			if (Instance != null)
			{
				// Instance is a static singleton used by fixtures and TimeoutCoroutine, so a
				// second manager would break it.
				throw new Exception("Only one TestManager should be instantiated!");
			}
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}

		private IEnumerator Start()
		{
			// Add a VR head movement disabler if disableHeadTracking and VR is initialized
			if (DisableHeadTracking && UnityEngine.VR.VRSettings.enabled)
			{
				gameObject.AddComponent<DisableTracking>();
			}

			// Skip title screen
			yield return SkipTitleScreen();

			// Stop our clock from actually asking for leaderboard info
			try
			{
				// Services are switched off before any test runs so automated rounds leave stats,
				// best records and leaderboards unchanged.
				DisableServices();
				RunTests();
			}
			catch (Exception e)
			{
				logger.ErrorFormat("Error in TestManager: {0}\n{1}\n{2}", e.Message, e.Source, e.StackTrace);
				// On a setup error the report is still written and the game exits, so an
				// unattended run does not hang.
				Finish();
			}
		}

		protected IEnumerator SkipTitleScreen()
		{
			logger.Debug("SkipTitleScreen");
			DefuseBot defuseBot = gameObject.AddComponent<DefuseBot>();
			yield return new WaitForEndOfFrame();
			float startTime = Time.realtimeSinceStartup;
			// Keeps pressing select while the loading scene is active and the overlay is hidden;
			// after 30 real seconds it aborts.
			while (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("loadingScene"))
			{
				if (!LoadingOverlay.Instance.IsVisible)
				{
					logger.Debug("Going to press a button to continue past title screen");
					yield return defuseBot.Select();
				}

				// Delay between checking for title screen because on HTC Vive it wastes a lot of CPU cycles and power doing so
				yield return new WaitForSeconds(.5f);

				if (Time.realtimeSinceStartup - startTime > 30f)
				{
					// Maybe the game is hanging? Bail
					logger.ErrorFormat("Started waiting for title screen skip at {0} and it is now {1}. Aborting!", startTime, Time.realtimeSinceStartup);
					// This throw happens inside the yielded coroutine before the try block in
					// Start, so it is not caught there: the report is written and the game exits
					// here.
					Finish();
					throw new Exception("Something is taking too long! Abort!");
				}
			}
			Destroy(defuseBot);
		}

		protected void RunTests()
		{
			if (Time.timeScale != TimeScale)
			{
				Time.timeScale = TimeScale;
			}
			RunTestFixtures();
		}

		protected void DisableServices()
		{
			logger.Debug("Disabling Stat changes, Best Records, and LeaderboardRequests.");
			StatsManager.Instance.DisableStatChanges = true;
			RecordManager.Instance.DisableBestRecords = true;
			AbstractServices.Instance.LeaderboardMediator.DisableLeaderboardRequests = true;
		}

		protected void RunTestFixtures()
		{
			fullReport = new TestSuiteReport()
			{
				Name = "All Test Fixtures"
			};

			// Build our queue of types based on desired fixtures, or all of them! WARNING!
			List<Type> allFixtureTypes = FindAllTestFixturesInAssembly();

			// If we have selected TestFixtures in our inspector, try to add those to the queue!
			if (TestFixturesToExecute != null && TestFixturesToExecute.Count > 0)
			{
				foreach (string desiredTestFixtureName in TestFixturesToExecute)
				{
					// Names are matched against the short type name; unknown names are skipped
					// silently, so a typo can leave the queue empty, and the run then finishes at
					// once.
					Type desiredType = allFixtureTypes.Find((t) => t.Name.Equals(desiredTestFixtureName));
					if (desiredType != null)
					{
						testFixtureTypes.Enqueue(desiredType);
					}
				}
			}
			else
			{
				// Otherwise go with all of them. WARNING! This could take a lot of time!
				testFixtureTypes = new Queue<Type>(allFixtureTypes);
			}
			logger.DebugFormat("Running all selected TestFixtures ({0} found)", testFixtureTypes.Count);
			RunNextTestFixture();
		}

		protected void RunNextTestFixture()
		{
			if (testFixtureTypes.Count > 0)
			{
				RunTestFixture(testFixtureTypes.Dequeue());
			}
			else
			{
				logger.Debug("All TestFixtures complete!");
				Finish();
			}
		}

		protected void OnGUI()
		{
			if (DrawOnGUI && !CaptureProfilerData)
			{
				GUILayout.Label(string.Format("[TestManager]: TestFixtures: {0} Queued", testFixtureTypes == null ? 0 : testFixtureTypes.Count));
				GUILayout.Label(string.Format("[TestManager]: TestCases: {0} Queued", testCases == null ? 0 : testCases.Count));
				GUILayout.Label(string.Format("[TestManager]: Current TestCase: {0}", currentTestCase == null ? "None" : string.Format("{0}.{1} Args={2}", currentTestFixture.Name, currentTestCase.MethodInfo.Name, currentTestCase.Arg == null ? "none" : currentTestCase.Arg.ToString())));
			}
		}

		protected void Finish()
		{
			// Restores normal speed in case the game keeps running when ExitOnCompletion is false.
			Time.timeScale = 1f;

			if (ExitOnCompletion)
			{
				// There are intermittent timeouts in automated tests where BombGenerator isn't generating a Bomb back.
				// Until we figure out why we should put this in a try/catch/finally and exit out the game via Application.Quit()
				try
				{
					string reportOutputFile = Path.Combine(Application.persistentDataPath, "test_report.xml");
					logger.DebugFormat("Writing XML report to \"{0}\"", reportOutputFile);
					TestReportXMLWriter.WriteXML(reportOutputFile, fullReport);
				}
				finally
				{
					logger.Debug("Automated testing complete. Exiting game.");

					// Quit is in finally so the game exits even when writing the report throws.
					Application.Quit();
				}
			}
		}

		protected List<Type> FindAllTestFixturesInAssembly()
		{
			return Assembly.GetExecutingAssembly().GetTypes().Where(t => t.IsSubclassOf(typeof(TestFixture))).ToList();
		}

		protected void RunTestFixture(Type fixtureType)
		{
			currentTestFixture = fixtureType;
			logger.DebugFormat("Running TestFixture: {0}", fixtureType.Name);
			// This fixture instance is used only to list cases and is destroyed once they are
			// listed; each case runs on its own new instance.
			this.testCases.Clear();

			// Instantiate TestFixture object
			GameObject testFixtureGameObject = new GameObject(fixtureType.FullName);
			UnityEngine.Component testFixtureComponent = testFixtureGameObject.AddComponent(fixtureType);
			TestFixture tf = testFixtureComponent as TestFixture;

			// Load the test cases
			List<TestCase> testCases = tf.GetTestCases();
			DestroyImmediate(testFixtureGameObject);
			foreach (TestCase testCase in testCases)
			{
				this.testCases.Enqueue(testCase);
			}

			// Start running test cases in the fixture
			RunNextTest();
		}

		protected void RunNextTest()
		{
			if (testCases.Count > 0)
			{
				currentTestCase = testCases.Dequeue();
				RunTest(currentTestFixture, currentTestCase);
			}
			else
			{
				FinishTestFixture();
			}
		}

		protected void FinishTestFixture()
		{
			logger.DebugFormat("All Tests in {0} complete!", currentTestFixture);
			RunNextTestFixture();
		}

		protected void RunTest(Type fixtureType, TestCase testCase)
		{
			logger.DebugFormat("Running Test: {0}.{1} (arg={2})", fixtureType.Name, testCase.MethodInfo.Name, testCase.Arg == null ? "None" : testCase.Arg.ToString());

			// Instantiate TestFixture object
			GameObject go = new GameObject(string.Format("{0}", testCase.MethodInfo.Name));
			Component testFixtureComponent = go.AddComponent(fixtureType);
			TestFixture tf = testFixtureComponent as TestFixture;

			// Register a log callback.
			Application.LogCallback logReceived = (logString, stackTrace, logType) =>
			{
				// Any error-level Unity log from any source fails the current test, including
				// errors from TestCheck and TimeoutCoroutine.
				if (logType == LogType.Error || logType == LogType.Exception || logType == LogType.Assert)
				{
					logger.DebugFormat("Test has logged error and failed. Destroying object {0}", go.name);
					tf.Fail(logString, stackTrace, logType);
				}
			};
			Application.logMessageReceived += logReceived;


			// Register a completion callback
			tf.OnComplete += () =>
			{
				// Unregister our log callback
				Application.logMessageReceived -= logReceived;

				logger.DebugFormat("Test completed: {0}.{1}", fixtureType.Name, testCase.MethodInfo.Name);
				currentTestCase = null;
				RunNextTest();
			};

			// Start the test. Once it is complete it will call OnComplete above.
			TestReport testReport = new TestReport()
			{
				ClassName = tf.name,
				Name = testCase.MethodInfo.Name
			};
			// The report is added before the run so failures and timeouts still appear in the XML.
			fullReport.TestReports.Add(testReport);
			StartCoroutine(tf.RunTest(testCase, testReport));
		}
	}
}
