using System;
using UnityEngine;

/// <summary>
/// The game's hand controller: device scripts (SteamVR, Touch) feed it presses and velocities and
/// answer its axis, button and haptic requests through the three delegates.
/// </summary>
public class KTTrackedController : MonoBehaviour
{
	public enum HapticType
	{
		HoldableSelection,
		InteractiveSelection,
		Interaction,
		Grab,
		Breaking,
		BreakEvent,
		Explosion
	}

	public Func<KMHoldable.AxisEnum, float> OnGetAxis;
	public Func<KMHoldable.ButtonEnum, bool> OnGetButtonState;
	public Action<HapticType, float> OnHapticEvent;

	/// <summary>
	/// The controller a button was last pressed on; it is the one in use.
	/// </summary>
	public static KTTrackedController LastUsed { get; private set; }

	public bool IsInteracting { get; private set; }
	public bool IsGrabbing { get; private set; }
	public bool IsGrabMenuHeld { get; private set; }
	public Vector3 Velocity { get; private set; }
	public Vector3 AngularVelocity { get; private set; }

	public void HandleAnyButtonPress()
	{
		LastUsed = this;
	}

	public void UpdateVelocities( Vector3 velocity, Vector3 angularVelocity )
	{
		Velocity = velocity;
		AngularVelocity = angularVelocity;
	}

	/// <summary>
	/// Plays the haptic event on the controller in use, when there is one.
	/// </summary>
	public static void PlayHapticEvent( HapticType type )
	{
		if( LastUsed != null && LastUsed.OnHapticEvent != null )
		{
			LastUsed.OnHapticEvent( type, 1f );
		}
	}

	// An interact press does what Select does, a grab-menu press what Deselect does, on this controller now in use.
	public void InteractDown()
	{
		IsInteracting = true;
		HandleAnyButtonPress();
		KTInputManager.Instance.SelectableManager.HandleInteract();
	}

	public void InteractReleased() { IsInteracting = false; }
	public void GrabDown() { IsGrabbing = true; }
	public void GrabReleased() { IsGrabbing = false; }

	public void GrabMenuDown()
	{
		IsGrabMenuHeld = true;
		HandleAnyButtonPress();
		KTInputManager.Instance.SelectableManager.HandleCancel();
	}

	public void GrabMenuReleased() { IsGrabMenuHeld = false; }

	// One trigger both interacts with what it points at and grabs it.
	public void InteractOrGrabDown()
	{
		InteractDown();
		GrabDown();
	}

	public void InteractOrGrabReleased()
	{
		InteractReleased();
		GrabReleased();
	}

	public void EnableAllRendering() { SetRendering( true ); }
	public void DisableAllRendering() { SetRendering( false ); }

	private void SetRendering( bool on )
	{
		foreach( Renderer r in GetComponentsInChildren<Renderer>( true ) )
		{
			r.enabled = on;
		}
	}
}
