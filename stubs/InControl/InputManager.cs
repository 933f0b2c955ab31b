// Stand-in for InControl (input library): attached devices and action sets, updated once a frame.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		private static readonly List<InputDevice> devices = new List<InputDevice>();

		private static readonly List<PlayerActionSet> actionSets = new List<PlayerActionSet>();

		private static InputManagerUpdater updater;

		// The keys held down on the keyboard; a run sets them (there is no real keyboard).
		public static readonly HashSet<Key> KeysDown = new HashSet<Key>();

		// The device that last had a control pressed.
		public static InputDevice ActiveDevice { get; private set; } = InputDevice.Null;

		public static void AttachDevice(InputDevice inputDevice)
		{
			Begin();
			if(!devices.Contains(inputDevice))
			{
				devices.Add(inputDevice);
			}
		}

		public static void DetachDevice(InputDevice inputDevice)
		{
			devices.Remove(inputDevice);
			if(ActiveDevice == inputDevice)
			{
				ActiveDevice = InputDevice.Null;
			}
		}

		internal static void AddActionSet(PlayerActionSet actionSet)
		{
			Begin();
			actionSets.Add(actionSet);
		}

		// The first use (or the first after the engine ended every object) starts afresh with a new
		// hidden updater.
		private static void Begin()
		{
			if(updater != null)
			{
				return;
			}
			devices.Clear();
			actionSets.Clear();
			KeysDown.Clear();
			ActiveDevice = InputDevice.Null;
			updater = new GameObject("InControl").AddComponent<InputManagerUpdater>();
			Object.DontDestroyOnLoad(updater.gameObject);
		}

		internal static void Update()
		{
			foreach(InputDevice device in devices)
			{
				device.Update();
				if(device.AnyControlPressed)
				{
					ActiveDevice = device;
				}
			}
			foreach(PlayerActionSet actionSet in actionSets)
			{
				actionSet.Update();
			}
		}
	}

	// Runs before the game's behaviours, so they read this frame's input.
	[DefaultExecutionOrder(-1000)]
	internal class InputManagerUpdater : MonoBehaviour
	{
		private void Update()
		{
			InputManager.Update();
		}
	}
}
