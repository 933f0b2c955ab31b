/*
 * Each frame saves the previous pressed states, reads velocities, buttons, stick and both triggers
 * for the set controller through OVRInput, passes each old/new pair to Raise to fire edge events,
 * then processes the haptics channel that MixHapticsClip mixes clips into.
 */
using System;
using UnityEngine;

// Reads one Touch controller's input each frame and raises the pulled/released/pressed events
// when it changes.
public class KTOculusTouchDevice : MonoBehaviour
{
	public OVRInput.Controller Controller = OVRInput.Controller.RTouch;

	// An analog trigger counts as pulled from this value on.
	public float TriggerPullThreshold = 0.5f;

	public Action PrimaryIndexTriggerPulled;
	public Action PrimaryIndexTriggerReleased;
	public Action PrimaryHandTriggerPulled;
	public Action PrimaryHandTriggerReleased;
	public Action ButtonOnePressed;
	public Action ButtonOneReleased;
	public Action AnyButtonPressed;

	public Vector3 Velocity { get; private set; }
	public Vector3 AngularVelocity { get; private set; }
	public bool Button1 { get; private set; }
	public bool Button2 { get; private set; }
	public bool ButtonJoystick { get; private set; }
	public Vector2 Joystick { get; private set; }
	public float GripTrigger { get; private set; }
	public float Trigger { get; private set; }

	protected OVRHaptics.OVRHapticsChannel HapticsChannel
	{
		// LTouch uses channel 0; every other controller, including the default RTouch, uses
		// channel 1.
		get { return OVRHaptics.Channels[ Controller == OVRInput.Controller.LTouch ? 0 : 1 ]; }
	}

	protected void Update()
	{
		// These snapshots must come before the reads below overwrite the properties, or no change
		// could be seen.
		bool wasTrigger = Trigger >= TriggerPullThreshold;
		bool wasGrip = GripTrigger >= TriggerPullThreshold;
		bool wasOne = Button1, wasTwo = Button2, wasJoystick = ButtonJoystick;

		Velocity = OVRInput.GetLocalControllerVelocity( Controller );
		AngularVelocity = OVRInput.GetLocalControllerAngularVelocity( Controller );
		Button1 = OVRInput.Get( OVRInput.Button.One, Controller );
		Button2 = OVRInput.Get( OVRInput.Button.Two, Controller );
		ButtonJoystick = OVRInput.Get( OVRInput.Button.PrimaryThumbstick, Controller );
		Joystick = OVRInput.Get( OVRInput.Axis2D.PrimaryThumbstick, Controller );
		GripTrigger = OVRInput.Get( OVRInput.Axis1D.PrimaryHandTrigger, Controller );
		Trigger = OVRInput.Get( OVRInput.Axis1D.PrimaryIndexTrigger, Controller );

		bool isTrigger = Trigger >= TriggerPullThreshold;
		bool isGrip = GripTrigger >= TriggerPullThreshold;
		Raise( wasTrigger, isTrigger, PrimaryIndexTriggerPulled, PrimaryIndexTriggerReleased );
		Raise( wasGrip, isGrip, PrimaryHandTriggerPulled, PrimaryHandTriggerReleased );
		Raise( wasOne, Button1, ButtonOnePressed, ButtonOneReleased );
		// True only on a rising edge of one of five inputs, so Button2 and the stick click count
		// too; with threshold 0.5, a trigger going 0.4 to 0.6 fires PrimaryIndexTriggerPulled and
		// this.
		bool anyPressed = ( isTrigger && !wasTrigger ) || ( isGrip && !wasGrip ) || ( Button1 && !wasOne ) || ( Button2 && !wasTwo ) || ( ButtonJoystick && !wasJoystick );
		// A fixed false old state makes anyPressed itself the edge, and there is no released
		// action.
		Raise( false, anyPressed, AnyButtonPressed, null );

		HapticsChannel.Process();
	}

	private static void Raise( bool was, bool isNow, Action pressed, Action released )
	{
		// A rising edge picks pressed, a falling edge released, an unchanged state neither; a null
		// pick is skipped.
		Action action = isNow && !was ? pressed : !isNow && was ? released : null;
		if( action != null )
		{
			action();
		}
	}

	/// <summary>
	/// Mixes the clip into what this controller's haptics channel plays from now on.
	/// </summary>
	public void MixHapticsClip( OVRHapticsClip clip )
	{
		HapticsChannel.Mix( clip );
	}
}
