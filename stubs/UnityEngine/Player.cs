// Stand-in for the Unity engine's player loop (stand-in-only entry): runs frames of simulated time, coroutines, destruction and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Player
	{
		public const float FrameTime = 1f / 60f;

		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static string PendingScene;
		internal static bool QuitRequested;

		/// <summary>Takes the command line as the engine does: `-vrmode NAME` turns VR on with that device.</summary>
		public static void SetCommandLine(string[] args)
		{
			int i = Array.IndexOf(args, "-vrmode");
			VR.VRSettings.enabled = i >= 0 && i + 1 < args.Length && args[i + 1] != "None";
			VR.VRSettings.loadedDeviceName = VR.VRSettings.enabled ? args[i + 1] : string.Empty;
		}

		/// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, OnGUI, end of frame, destruction, scene load.</summary>
		public static void Frame()
		{
			Time.frameCount++;
			// Both clocks advance by a fixed 1/60 s per frame (scaled by timeScale for deltaTime).
			// In Unity, realtimeSinceStartup and deltaTime follow the real time each frame takes.
			Time.realtimeSinceStartup += FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;

			List<MonoBehaviour> behaviours = Behaviours();
			foreach (MonoBehaviour b in behaviours.Where(b => b.live && !b.started).ToList())
			{
				b.started = true;
				IEnumerator routine = b.SendMessageNow("Start") as IEnumerator;
				if (routine != null && b.live)
				{
					b.StartCoroutine(routine);
				}
			}
			Send(behaviours, "Update");
			StepCoroutines(false);
			Send(behaviours, "LateUpdate");
			Send(behaviours, "OnGUI");
			StepCoroutines(true);
			Profiling.Profiler.WriteFrame();

			foreach (KeyValuePair<Object, float> pair in destroyQueue.Where(p => p.Value <= Time.time).ToList())
			{
				destroyQueue.Remove(pair);
				Object.DestroyImmediate(pair.Key);
			}
			if (PendingScene != null)
			{
				string scene = PendingScene;
				PendingScene = null;
				SceneManagement.SceneManager.Load(scene);
			}
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Frame();
			}
		}

		/// <summary>Runs frames until the condition holds; false when maxFrames ran out first.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
				{
					return true;
				}
				Frame();
			}
			return condition();
		}

		/// <summary>Runs frames until Application.Quit; false when maxFrames ran out first.</summary>
		public static bool RunUntilQuit(int maxFrames)
		{
			return RunUntil(() => QuitRequested, maxFrames);
		}

		/// <summary>Ends every object and puts time, settings and the scene back as at launch.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.Live().Where(go => go.transform.parent == null).ToList().Where(go => !go.destroyed))
			{
				Object.DestroyImmediate(go);
			}
			Coroutines.Clear();
			destroyQueue.Clear();
			PendingScene = null;
			QuitRequested = false;
			Time.Reset();
			Application.logMessageReceived = null;
			Application.OpenedURLs.Clear();
			SceneManagement.SceneManager.Reset();
			Screen.SetResolution(1920, 1080, true);
			QualitySettings.Reset();
			VR.VRSettings.enabled = false;
			Profiling.Profiler.enabled = false;
			VR.VRSettings.loadedDeviceName = string.Empty;
			Random.InitState(Environment.TickCount);
		}

		internal static void ScheduleDestroy(Object obj, float delay = 0f)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : float.MinValue));
		}

		private static List<MonoBehaviour> Behaviours()
		{
			return GameObject.Live().SelectMany(go => go.Components).OfType<MonoBehaviour>().OrderBy(ExecutionOrder).ToList();
		}

		private static readonly Dictionary<Type, int> executionOrders = new Dictionary<Type, int>();

		private static int ExecutionOrder(MonoBehaviour b)
		{
			int order;
			if (!executionOrders.TryGetValue(b.GetType(), out order))
			{
				DefaultExecutionOrder attribute = (DefaultExecutionOrder)Attribute.GetCustomAttribute(b.GetType(), typeof(DefaultExecutionOrder));
				executionOrders[b.GetType()] = order = attribute == null ? 0 : attribute.order;
			}
			return order;
		}

		private static void Send(List<MonoBehaviour> behaviours, string message)
		{
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.live && b.started && !b.destroyed)
				{
					b.SendMessageNow(message);
				}
			}
		}

		private static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in Coroutines.ToList())
			{
				if (!c.Done && c.Ready(endOfFrame))
				{
					c.Advance();
				}
			}
			Coroutines.RemoveAll(c => c.Done);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }


		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
