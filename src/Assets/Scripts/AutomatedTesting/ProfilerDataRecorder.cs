using System.IO;
using UnityEngine;
using UnityEngine.Profiling;

namespace Assets.Scripts.AutomatedTesting
{
	/// <summary>
	/// Has the engine's profiler log a test's frames to a file named after the test, in persistentDataPath.
	/// </summary>
	public class ProfilerDataRecorder : MonoBehaviour
	{
		public void StartRecordingProfilerData(string testName)
		{
			Profiler.logFile = Path.Combine(Application.persistentDataPath, testName + ".profiler.log");
			Profiler.enabled = true;
		}

		public void EndRecordingProfilerData()
		{
			Profiler.enabled = false;
			Profiler.logFile = string.Empty;
		}
	}
}
