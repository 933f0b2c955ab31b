// Stand-in for the SteamVR Unity plugin: controller devices whose state a run sets (buttons, axes, velocities; haptic pulses recorded), the tracked controller that raises click events on changes, and pose conversion.
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

public class SteamVR
{
	/// <summary>Stand-in only: set by a run when a SteamVR session is running.</summary>
	public static bool active { get; set; }

	/// <summary>True while the engine itself drives OpenVR (VR mode with the OpenVR device).</summary>
	public static bool usingNativeSupport
	{
		get { return UnityEngine.VR.VRSettings.enabled && UnityEngine.VR.VRSettings.loadedDeviceName == "OpenVR"; }
	}
}

public class SteamVR_Controller
{
	private static Dictionary<int, Device> devices = new Dictionary<int, Device>();

	public static Device Input( int deviceIndex )
	{
		Device device;
		if( !devices.TryGetValue( deviceIndex, out device ) )
		{
			device = devices[ deviceIndex ] = new Device();
		}
		return device;
	}

	/// <summary>Stand-in only: forgets every device's state.</summary>
	public static void Reset()
	{
		devices.Clear();
	}

	public class Device
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }

		/// <summary>Stand-in only: the pulse lengths (microseconds) played, in order.</summary>
		public List<ushort> Pulses = new List<ushort>();

		private ulong pressed;
		private Dictionary<EVRButtonId, Vector2> axes = new Dictionary<EVRButtonId, Vector2>();

		/// <summary>Stand-in only: presses or releases a button.</summary>
		public void SetPress( EVRButtonId buttonId, bool down )
		{
			ulong bit = 1UL << (int)buttonId;
			pressed = down ? pressed | bit : pressed & ~bit;
		}

		/// <summary>Stand-in only: sets an axis (touchpad Axis0 x/y, trigger Axis1 x).</summary>
		public void SetAxis( EVRButtonId buttonId, Vector2 value )
		{
			axes[ buttonId ] = value;
		}

		public bool GetPress( EVRButtonId buttonId )
		{
			return ( pressed & ( 1UL << (int)buttonId ) ) != 0;
		}

		public Vector2 GetAxis( EVRButtonId buttonId )
		{
			Vector2 value;
			return axes.TryGetValue( buttonId, out value ) ? value : Vector2.zero;
		}

		public VRControllerState_t GetState()
		{
			return new VRControllerState_t { ulButtonPressed = pressed };
		}

		public void TriggerHapticPulse( ushort durationMicroSec, EVRButtonId buttonId )
		{
			Pulses.Add( durationMicroSec );
		}
	}
}

public struct ClickedEventArgs
{
	public uint controllerIndex;
}

public delegate void ClickedEventHandler( object sender, ClickedEventArgs e );

/// <summary>Reads its device each frame and raises the click events when a button's state changes.</summary>
public class SteamVR_TrackedController : MonoBehaviour
{
	public uint controllerIndex;
	public bool triggerPressed, menuPressed, padPressed, gripped;

	public event ClickedEventHandler TriggerClicked, TriggerUnclicked, MenuButtonClicked, MenuButtonUnclicked, PadClicked;

	private void Update()
	{
		var device = SteamVR_Controller.Input( (int)controllerIndex );
		var args = new ClickedEventArgs { controllerIndex = controllerIndex };
		gripped = device.GetPress( EVRButtonId.k_EButton_Grip );
		if( Changed( ref triggerPressed, device.GetPress( EVRButtonId.k_EButton_Axis1 ) ) )
		{
			( triggerPressed ? TriggerClicked : TriggerUnclicked )?.Invoke( this, args );
		}
		if( Changed( ref menuPressed, device.GetPress( EVRButtonId.k_EButton_ApplicationMenu ) ) )
		{
			( menuPressed ? MenuButtonClicked : MenuButtonUnclicked )?.Invoke( this, args );
		}
		if( Changed( ref padPressed, device.GetPress( EVRButtonId.k_EButton_Axis0 ) ) && padPressed )
		{
			PadClicked?.Invoke( this, args );
		}
	}

	private static bool Changed( ref bool state, bool now )
	{
		bool changed = state != now;
		state = now;
		return changed;
	}
}

public class SteamVR_TrackedObject : MonoBehaviour
{
	public enum EIndex { None = -1 }
}

public static class SteamVR_Utils
{
	public struct RigidTransform
	{
		public Vector3 pos;
		public Quaternion rot;

		/// <summary>Converts a right-handed tracking pose to the engine's left-handed space by flipping z.</summary>
		public RigidTransform( HmdMatrix34_t pose )
		{
			pos = new Vector3( pose.m3, pose.m7, -pose.m11 );
			Vector3 forward = new Vector3( -pose.m2, -pose.m6, pose.m10 ), up = new Vector3( pose.m1, pose.m5, -pose.m9 );
			rot = Quaternion.LookRotation( forward );
			// Roll about forward until the rotated up meets the pose's up.
			Vector3 u = rot * Vector3.up, f = forward.normalized;
			float roll = (float)System.Math.Atan2( Vector3.Dot( Vector3.Cross( f, u ), up ), Vector3.Dot( u, up ) ) * Mathf.Rad2Deg;
			rot = Quaternion.AngleAxis( roll, f ) * rot;
		}
	}
}
