// Stand-in for the Oculus Utilities: Touch controller input that a run sets, and haptics channels that mix clips into the samples they play.
using System.Collections.Generic;
using UnityEngine;

public class OVRInput
{
	public enum Controller { LTouch = 1, RTouch = 2 }
	public enum Button { One, Two, PrimaryThumbstick }
	public enum Axis1D { PrimaryIndexTrigger, PrimaryHandTrigger }
	public enum Axis2D { PrimaryThumbstick }

	private static Dictionary<string, object> values = new Dictionary<string, object>();

	/// <summary>Stand-in only: sets what a controller reports for a Button, Axis1D, Axis2D or "velocity"/"angularVelocity".</summary>
	public static void Set( Controller controller, object control, object value )
	{
		values[ Key( controller, control ) ] = value;
	}

	/// <summary>Stand-in only: every control back to rest.</summary>
	public static void Reset()
	{
		values.Clear();
	}

	private static T Read<T>( Controller controller, object control )
	{
		object value;
		return values.TryGetValue( Key( controller, control ), out value ) ? (T)value : default( T );
	}

	private static string Key( Controller controller, object control )
	{
		return controller + "." + control.GetType().Name + "." + control;
	}

	public static bool Get( Button button, Controller controller ) { return Read<bool>( controller, button ); }
	public static float Get( Axis1D axis, Controller controller ) { return Read<float>( controller, axis ); }
	public static Vector2 Get( Axis2D axis, Controller controller ) { return Read<Vector2>( controller, axis ); }
	public static Vector3 GetLocalControllerVelocity( Controller controller ) { return Read<Vector3>( controller, "velocity" ); }
	public static Vector3 GetLocalControllerAngularVelocity( Controller controller ) { return Read<Vector3>( controller, "angularVelocity" ); }
}

public class OVRHapticsClip
{
	public byte[] Samples;
	public int Count;

	public OVRHapticsClip( byte[] samples, int samplesCount )
	{
		Samples = samples;
		Count = samplesCount;
	}
}

public class OVRHaptics
{
	/// <summary>Samples played per second.</summary>
	public const int SampleRate = 320;

	/// <summary>Left (0) and right (1) Touch.</summary>
	public static readonly OVRHapticsChannel[] Channels = { new OVRHapticsChannel(), new OVRHapticsChannel() };

	public class OVRHapticsChannel
	{
		/// <summary>The samples still to play, first one next.</summary>
		public readonly List<byte> Queue = new List<byte>();

		/// <summary>Adds the clip onto what is queued from now on, clamped to a byte.</summary>
		public void Mix( OVRHapticsClip clip )
		{
			for( int i = 0; i < clip.Count; i++ )
			{
				if( i < Queue.Count )
				{
					Queue[ i ] = (byte)Mathf.Min( 255, Queue[ i ] + clip.Samples[ i ] );
				}
				else
				{
					Queue.Add( clip.Samples[ i ] );
				}
			}
		}

		/// <summary>Plays one frame's worth of samples.</summary>
		public void Process()
		{
			Queue.RemoveRange( 0, Mathf.Min( Queue.Count, Mathf.CeilToInt( Time.deltaTime * SampleRate ) ) );
		}

		/// <summary>Stand-in only: drops what is queued.</summary>
		public void Clear()
		{
			Queue.Clear();
		}
	}
}
