// Stand-in for the Unity engine's profiler: while enabled with a log file, each frame appends a plain line (frame, time, frame time).
using System.IO;

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static string logFile;
		public static bool enabled;

		internal static void WriteFrame()
		{
			if (enabled && !string.IsNullOrEmpty(logFile))
			{
				File.AppendAllText(logFile, string.Format("frame {0} time {1:0.000} deltaTime {2:0.0000}\n", Time.frameCount, Time.time, Time.deltaTime));
			}
		}
	}
}
