/*
 * Arms a watchdog that logs an error after a delay unless Dispose runs first. The coroutine is
 * hosted on TestManager.Instance, which must exist when one is created.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting
{
	/// <summary>
	/// Starts a coroutine, and will log an error if the provided timeout elapses.
	/// Timeout coroutine can be disposed of.
	/// </summary>
	public class TimeoutCoroutine : System.IDisposable
	{
		protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TimeoutCoroutine));

		protected Coroutine timeoutCoroutine;

		protected string callingMethod;

		public TimeoutCoroutine(float time, bool useRealTime = false)
		{
			timeoutCoroutine = TestManager.Instance.StartCoroutine(DoTimeout(time, useRealTime));
			// Set after the coroutine starts, but DoTimeout yields before reading it, so the
			// expiry log sees the captured stack trace.
			callingMethod = new StackTrace().ToString();
		}

		protected IEnumerator DoTimeout(float time, bool useRealTime)
		{
			if (useRealTime)
			{
				yield return new WaitForSecondsRealtime(time);
			}
			else
			{
				// Uses scaled time: with a time scale of 6, a 30-second timeout expires after 5
				// real seconds.
				yield return new WaitForSeconds(time);
			}

			logger.ErrorFormat("Timeout coroutine started by {0} has expired! Time: {1} Realtime: {2}", callingMethod, time, useRealTime);
		}

		public void Dispose()
		{
			logger.DebugFormat("Disposing of timeout coroutine started by {0}", callingMethod);
			TestManager.Instance.StopCoroutine(timeoutCoroutine);
			timeoutCoroutine = null;
		}
	}
}
