using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using KMHelper;


// This class handles the controller when in 3DoF or 6DoF mode
public class KTSteamVRController : MonoBehaviour {

	// Set in inspector.
	public GameObject ControllerTop;
	public KTSteamRenderModel RenderModel;

	// In second
	public float HapticInteractDuration = 0.1f;
	public float HapticGrabDuration = 0.12f;
	public float HapticInteractSelectionDuration = 0.05f;
	public float HapticHoldableSelectionDuration = 0.075f;
	public float HapticBreakingDuration = 0.075f;
	public float HapticBreakForceDuration = 0.1f;
	public float HapticExplosionDuration = 1.2f;

	// Handles to other control components in this Controller
	protected SteamVR_TrackedController steamController;
	protected KTTrackedController trackedController;

	private void Start()
	{
		trackedController = GetComponent<KTTrackedController>();
		steamController = GetComponent<SteamVR_TrackedController>();
		
		steamController.TriggerClicked += HandleTriggerPulled;
		steamController.TriggerUnclicked += HandleTriggerReleased;

		// Let the TouchPad controller know whenever any button is pressed
		steamController.TriggerClicked += HandleAnyButtonPress;
		steamController.PadClicked += HandleAnyButtonPress;
		
		steamController.MenuButtonClicked += HandleMenuButtonPressed;
		steamController.MenuButtonUnclicked += HandleMenuButtonReleased;
		
		trackedController.OnGetAxis += GetAxis;
		trackedController.OnGetButtonState += GetButtonState;
		trackedController.OnHapticEvent += HandleHapticEvent;
	}

	private void Update()
	{
		// Velocities come from the device index assigned to SteamVR_TrackedController, read fresh
		// each frame.
		SteamVR_Controller.Device device = SteamVR_Controller.Input( (int)steamController.controllerIndex );


		if( RenderModel != null )
		{
			// Only applies to dynamic spawning controllers.
			RenderModel.index = (SteamVR_TrackedObject.EIndex)((int) steamController.controllerIndex );
		}


		Vector3 velocity = device.velocity;
		Vector3 angularVelocity = device.angularVelocity;

		// If this link has a parent this should translate
		// the controller output to maintain frame of reference
		// with the game world.
		//
		// This is frequently reported in forums and assumed to
		// be how the device works so translating it.
		Transform parent = transform.parent;

		// Translate from local space to world space
		if( parent != null )
		{
			// SteamVR velocities are relative to the tracking space, so they are converted through
			// the parent to stay in game-world space.
			velocity = parent.TransformVector( velocity );
			angularVelocity = parent.TransformVector( angularVelocity );
		}

		trackedController.UpdateVelocities( velocity, angularVelocity );
	}

	// Call our TouchPad-specific AnyButtonPress callback
	private void HandleAnyButtonPress( object sender, ClickedEventArgs e )
	{
		trackedController.HandleAnyButtonPress();
	}

	// We piggy-back off the these functions already used by the SteamVR Trigger
	private void HandleTriggerPulled( object sender, ClickedEventArgs e )
	{
		// The Vive has a single trigger, so one trigger handles both interaction and grab.
		trackedController.InteractOrGrabDown();
	}

	// We piggy-back off the these functions already used by the SteamVR Trigger
	private void HandleTriggerReleased( object sender, ClickedEventArgs e )
	{
		trackedController.InteractOrGrabReleased();
	}

	// We piggy-back off the these functions already used by the SteamVR Menu Button
	private void HandleMenuButtonPressed( object sender, ClickedEventArgs e )
	{
		trackedController.GrabMenuDown();
	}

	// We piggy-back off the these functions already used by the SteamVR Menu Button
	private void HandleMenuButtonReleased( object sender, ClickedEventArgs e )
	{
		trackedController.GrabMenuReleased();
	}

	// Handle all Haptic events by using vibrations.
	private void HandleHapticEvent( KTTrackedController.HapticType type, float intensity )
	{
		switch( type )
		{
			case KTTrackedController.HapticType.HoldableSelection:  
				// Strength is a 0..1 fraction of the pulse range; each type scales the caller's
				// intensity by its own factor.
				StartCoroutine( LongVibration( HapticHoldableSelectionDuration, 0.2f * intensity ));
				break;
			case KTTrackedController.HapticType.InteractiveSelection:	
				StartCoroutine( LongVibration( HapticInteractSelectionDuration, 0.2f * intensity ));
				break;
			case KTTrackedController.HapticType.Interaction:			
				StartCoroutine( LongVibration( HapticInteractDuration, 0.5f * intensity ));
				break;
			case KTTrackedController.HapticType.Grab:
				StartCoroutine( LongVibration( HapticGrabDuration, 0.5f * intensity ));
				break;
			case KTTrackedController.HapticType.Breaking:
				StartCoroutine( LongVibration( HapticBreakingDuration, 0.5f * intensity ));
				break;
			case KTTrackedController.HapticType.BreakEvent:
				StartCoroutine( LongVibration( HapticBreakForceDuration, 0.5f * intensity ));
				break;
			case KTTrackedController.HapticType.Explosion:	
				StartCoroutine( LongVibration( HapticExplosionDuration, 0.85f * intensity ));
				break;
		}
	}

	/// <summary>
	/// Pulses every frame for length seconds because a single pulse only lasts one frame;
	/// overlapping calls stack separate coroutines.
	/// </summary>
	private IEnumerator LongVibration(float length, float strength)
	{
		SteamVR_Controller.Device device = SteamVR_Controller.Input( (int)steamController.controllerIndex);
		for( float i = 0; i < length; i += Time.deltaTime )
		{
			// Lerp clamps strength to 0..1, so the pulse length is in 0..3999 microseconds; e.g.
			// strength 0.5 gives 1999.
			device.TriggerHapticPulse( (ushort)Mathf.Lerp( 0, 3999, strength ), Valve.VR.EVRButtonId.k_EButton_Axis0);
			yield return null;
		}
	}

	// Simple function to handle mapping Steam VR buttons to the correct VR Mouse buttons
	protected float GetAxis( KMHoldable.AxisEnum axis )
	{
		var device = SteamVR_Controller.Input( (int)steamController.controllerIndex );

		switch( axis )
		{
			case KMHoldable.AxisEnum.X:
			return device.GetAxis( Valve.VR.EVRButtonId.k_EButton_Axis0 ).x;
			case KMHoldable.AxisEnum.Y:
			// The touchpad is Axis0 for both X and Y; the trigger value comes from Axis1.x.
			return device.GetAxis( Valve.VR.EVRButtonId.k_EButton_Axis0 ).y;
			case KMHoldable.AxisEnum.XY_Grip:
			// The Vive grip is digital, so it is reported as exactly 0 or 1.
			return steamController.gripped ? 1f : 0f;
			case KMHoldable.AxisEnum.Z_Trigger:
			return device.GetAxis( Valve.VR.EVRButtonId.k_EButton_Axis1 ).x;
			default:
			return 0f;
		}
	}

	// Simple function to handle mapping Steam VR buttons to the correct VR Mouse buttons
	protected bool GetButtonState( KMHoldable.ButtonEnum button )
	{
		switch( button )
		{
			case KMHoldable.ButtonEnum.Three:
			return steamController.menuPressed;
			case KMHoldable.ButtonEnum.Four:
			// Button Four has no Vive equivalent and is always false.
			return false;
		
			case KMHoldable.ButtonEnum.TouchPadClick:
			return steamController.padPressed;
			
			default:
			return false;
		}
	}
}
