/*
 * Base class for a fixture that runs one test case per instance as a coroutine. RunTest stores the
 * report and adds a bot. It then runs every [Setup] method, the case and every [Teardown] method,
 * marks the report passed and destroys its own object. Fail marks the report failed and destroys
 * the object instead. In both cases OnDestroy fills in the duration and captured log, stops the
 * bot's coroutines and invokes OnComplete, which tells the runner to move on.
 */
using Assets.Scripts.AutomatedTesting.Reports;
using Assets.Scripts.AutomatedTesting.TestFixtures;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting
{
	public class TestFixture : MonoBehaviour
	{
		public enum TestCaseStateEnum
		{
			NotStarted,
			Running,
			Passed,
			Failed
		}

		/// <summary>
		/// Invoked from OnDestroy's finally block, so it fires even when filling in the report
		/// throws.
		/// </summary>
		public Action OnComplete;

		protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TestFixture));

		protected LogChecker logChecker;
		protected float realStartTime;
		protected TestReport report;
		protected DefuseBot defuseBot;
		protected ProfilerDataRecorder profilerDataRecorder;

		private void Awake()
		{
			// Keeps the fixture alive across scene loads, so a scene change during a test does not
			// destroy it.
			DontDestroyOnLoad(gameObject);
			profilerDataRecorder = gameObject.AddComponent<ProfilerDataRecorder>();
		}

		private void OnDestroy()
		{
			try
			{
				logger.DebugFormat("Test \"{0}\" completed. Result: {1}", report.Name, report.Result);
				// realStartTime is set in RunTest, so the duration is measured in real seconds and
				// is unaffected by the time scale.
				report.Duration = Time.realtimeSinceStartup - realStartTime;
				report.SystemOutLog = string.Join("\n", logChecker.Messages.ToArray());
				if (defuseBot != null)
				{
					defuseBot.StopAllCoroutines();
				}

				logChecker.Dispose();
			}
			catch (Exception ex)
			{
				logger.DebugFormat("Error destroying TestFixture: {0}\n{1}\n{2}", ex.Message, ex.Source, ex.StackTrace);
			}
			finally
			{
				if (OnComplete != null)
				{
					OnComplete();
				}
			}
		}

		public virtual List<TestCase> GetTestCases()
		{
			// Lists public methods that carry [Test]; each becomes a case with no argument.
			List<MethodInfo> testCaseMethods = GetType().GetMethods().Where((m) => Attribute.IsDefined(m, typeof(Test))).ToList();
			return testCaseMethods.Select(m => new TestCase()
			{
				MethodInfo = m
			}).ToList();
		}

		public IEnumerator RunTest(TestCase testCase, TestReport report)
		{
			this.report = report;
			logChecker = new LogChecker();
			realStartTime = Time.realtimeSinceStartup;
			// Starts as Error, so a case that stops before the end without calling Fail is not
			// reported as passed.
			report.Result = TestReport.ResultEnum.Error;

			// Wait to ensure all other monobehaviors were awoken before instantiating game objects
			yield return null;

			// Run `setup` methods
			string currentStateName = (SceneManager.Instance == null) ? "null" : SceneManager.Instance.CurrentState.ToString();
			logger.InfoFormat("Running test case \"{0}\" setup. Current scene is {1}.", testCase.MethodInfo.Name, currentStateName);
			this.defuseBot = gameObject.AddComponent<DefuseBot>();
			yield return new WaitForEndOfFrame();
			yield return StartCoroutine(RunAllMethodsWithAttribute(typeof(Setup)));

			// Run test case
			if (TestManager.Instance.CaptureProfilerData)
			{
				// Profiling switches log4net output below errors off so logging does not distort
				// the captured data, while a failed check still fails the test; it is switched
				// back on afterwards, or when the test fails.
				log4net.LogManager.GetRepository().Threshold = log4net.LogManager.GetRepository().LevelMap["ERROR"];
				profilerDataRecorder.StartRecordingProfilerData(testCase.MethodInfo.Name);
			}
			currentStateName = (SceneManager.Instance == null) ? "null" : SceneManager.Instance.CurrentState.ToString();
			logger.InfoFormat("Setup complete. Running test case \"{0}\". Current scene is {1}.", testCase.MethodInfo.Name, currentStateName);
			// Calls the case by method name with its Arg: null for attribute-listed cases, mission
			// data for generated ones.
			yield return StartCoroutine(testCase.MethodInfo.Name, testCase.Arg);
			if (TestManager.Instance.CaptureProfilerData)
			{
				profilerDataRecorder.EndRecordingProfilerData();
				log4net.LogManager.GetRepository().Threshold = log4net.LogManager.GetRepository().LevelMap["ALL"];
			}

			// Run `teardown` methods
			currentStateName = (SceneManager.Instance == null) ? "null" : SceneManager.Instance.CurrentState.ToString();
			logger.InfoFormat("Test case complete. Running test case \"{0}\" teardown. Current scene is {1}.", testCase.MethodInfo.Name, currentStateName);
			yield return StartCoroutine(RunAllMethodsWithAttribute(typeof(Teardown)));
			// The bot is removed before the pass is recorded; the extra frame lets the deferred
			// destruction take effect first.
			Destroy(defuseBot);
			yield return null;

			// Passed! Destroy this fixture and trigger callback
			report.Result = TestReport.ResultEnum.Passed;
			logger.DebugFormat("Test passed. Destroying TestFixture.");
			// Destroying the object triggers OnDestroy, which completes the report and fires
			// OnComplete.
			Destroy(gameObject);
		}

		protected IEnumerator RunAllMethodsWithAttribute(Type attributeType)
		{
			MethodInfo[] methods = GetType().GetMethods();
			foreach (MethodInfo m in methods)
			{
				if (Attribute.IsDefined(m, attributeType))
				{
					// Each tagged method runs to completion before the next starts, in the order
					// GetMethods returns them.
					yield return StartCoroutine(m.Name, this);
				}
			}
		}

		public void Fail(string logMessage, string stackTrace, LogType logType)
		{
			// Profiling is stopped here as well, because a failed case will not reach the cleanup
			// after the case coroutine.
			if (TestManager.Instance.CaptureProfilerData)
			{
				profilerDataRecorder.EndRecordingProfilerData();
				log4net.LogManager.GetRepository().Threshold = log4net.LogManager.GetRepository().LevelMap["ALL"];
			}
			logger.DebugFormat("Test {0} failed. Destroying TestFixture.", report.Name);
			report.Result = TestReport.ResultEnum.Failure;
			report.ErrorMessage = logMessage;
			report.ErrorType = logType.ToString();
			report.SystemErrorLog = stackTrace;
			// Destruction runs OnDestroy, which still records the duration and log and fires
			// OnComplete so the next case can start.
			Destroy(gameObject);
		}
	}
}
