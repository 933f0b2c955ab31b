using System;
using UnityEngine;

/// <summary>
/// A haptic strength curve (0..1 points spread evenly over Duration, joined by straight lines).
/// </summary>
[Serializable]
public class HapticCurve
{
	public float Duration = 0.1f;
	public float[] Points = { 1f };

	/// <summary>
	/// Samples the curve at the haptics rate into clip bytes (0..255).
	/// </summary>
	public static OVRHapticsClip CreateOVRHapticsClipFromCurve( HapticCurve curve )
	{
		int count = Mathf.Max( 1, (int)( curve.Duration * OVRHaptics.SampleRate ) );
		byte[] samples = new byte[ count ];
		int last = curve.Points.Length - 1;
		for( int i = 0; i < count; i++ )
		{
			float at = count > 1 ? (float)i / ( count - 1 ) * last : 0f;
			int k = Mathf.Min( (int)at, Mathf.Max( last - 1, 0 ) );
			float value = last > 0 ? Mathf.Lerp( curve.Points[ k ], curve.Points[ k + 1 ], at - k ) : curve.Points[ 0 ];
			samples[ i ] = (byte)( Mathf.Clamp01( value ) * 255 );
		}
		return new OVRHapticsClip( samples, count );
	}
}
