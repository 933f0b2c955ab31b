using System.Collections.Generic;
using UnityEngine;

using KMHelper;



// This class handles the controller when in 3DoF or 6DoF mode
public class KTTouchController : MonoBehaviour {

	public GameObject TouchDeviceModel;

	// Link to all the individual haptics
	public HapticCurve HapticClip_HoldableSelection;
	public HapticCurve HapticClip_InteractiveSelection;
	public HapticCurve HapticClip_Interaction;
	public HapticCurve HapticClip_Grab;
	public HapticCurve HapticClip_BreakForce;
	public HapticCurve HapticClip_Explosion;

	// Handles to other control components in this Controller
	protected KTOculusTouchDevice oculusTouchDevice;
	protected KTTrackedController trackedController;
	protected Animator touchDeviceAnimator;

	// Different haptics clips played on specific events
	protected Dictionary<KTTrackedController.HapticType, OVRHapticsClip> hapticClips;

	// Used to track smallest movements to know when we can start drawing the controller.
	protected Quaternion lastRotation;
	protected bool hasStartedTracking = false;

	private byte[] haptics = new byte[10];

	protected static log4net.ILog logger = log4net.LogManager.GetLogger( typeof( KTTouchController ) );

	protected void Start()
	{
		// Start wires input and haptics before the first Update; GetComponent on both siblings is
		// assumed non-null, as every subscription below dereferences them.
		trackedController = GetComponent<KTTrackedController>();
		oculusTouchDevice = GetComponent<KTOculusTouchDevice>();

		oculusTouchDevice.PrimaryIndexTriggerPulled += HandleIndexTriggerPulled;
		oculusTouchDevice.PrimaryIndexTriggerReleased += HandleIndexTriggerReleased;
		oculusTouchDevice.PrimaryHandTriggerPulled += HandleHandTriggerPulled;
		oculusTouchDevice.PrimaryHandTriggerReleased += HandleHandTriggerReleased;

		oculusTouchDevice.ButtonOnePressed += HandleButtonOnePressed;
		oculusTouchDevice.ButtonOneReleased += HandleButtonOneReleased;

		// Let the TouchPad controller know whenever any button is pressed
		oculusTouchDevice.AnyButtonPressed += trackedController.HandleAnyButtonPress;

		trackedController.OnGetAxis += GetAxis;
		trackedController.OnGetButtonState += GetButtonState;
		trackedController.OnHapticEvent += HandleHapticEvent;

		// Push all the Haptics curves into their respective clips
		hapticClips = new Dictionary< KTTrackedController.HapticType, OVRHapticsClip >();
		// Each HapticType may appear once; Dictionary.Add throws on a duplicate key, so adding a
		// new type needs its own key and curve.
		hapticClips.Add( KTTrackedController.HapticType.HoldableSelection, 	HapticCurve.CreateOVRHapticsClipFromCurve( HapticClip_HoldableSelection ) );		
		hapticClips.Add( KTTrackedController.HapticType.InteractiveSelection,	HapticCurve.CreateOVRHapticsClipFromCurve( HapticClip_InteractiveSelection ) );		
		hapticClips.Add( KTTrackedController.HapticType.Interaction,			HapticCurve.CreateOVRHapticsClipFromCurve( HapticClip_Interaction ) );		
		hapticClips.Add( KTTrackedController.HapticType.Grab,					HapticCurve.CreateOVRHapticsClipFromCurve( HapticClip_Grab ) );		
		hapticClips.Add( KTTrackedController.HapticType.BreakEvent,				HapticCurve.CreateOVRHapticsClipFromCurve( HapticClip_BreakForce ) );
		hapticClips.Add( KTTrackedController.HapticType.Explosion,				HapticCurve.CreateOVRHapticsClipFromCurve( HapticClip_Explosion ) );
		
		// The Update loop drives this Animator every frame, so TouchDeviceModel must carry one.
		touchDeviceAnimator = TouchDeviceModel.GetComponent<Animator>();

		// Rendering stays off until the x Euler angle differs from this snapshot, so a controller
		// that reports no motion is never drawn.
		lastRotation = transform.rotation;
		hasStartedTracking = false;
		trackedController.DisableAllRendering();
	}

	protected void Update()
	{
		if( !hasStartedTracking )
		{
			EnableRenderersAfterMotionDetected();
		}

		// Oculus velocities are passed through as reported, with no parent-space transform.
		trackedController.UpdateVelocities( oculusTouchDevice.Velocity, oculusTouchDevice.AngularVelocity );

		// Animator float names must match the parameters on the controller model's Animator
		// exactly.
		touchDeviceAnimator.SetFloat( "Button 1", oculusTouchDevice.Button1 ? 1f : 0f );
		touchDeviceAnimator.SetFloat( "Button 2", oculusTouchDevice.Button2 ? 1f : 0f );

		Vector2 joystick = oculusTouchDevice.Joystick;
		touchDeviceAnimator.SetFloat( "Joy X", joystick.x );
		touchDeviceAnimator.SetFloat( "Joy Y", joystick.y );
		touchDeviceAnimator.SetFloat( "Grip", oculusTouchDevice.GripTrigger );
		touchDeviceAnimator.SetFloat( "Trigger", oculusTouchDevice.Trigger );
	}
	
	/// <summary>
	/// Only pitch (Euler x) is compared, and lastRotation is never refreshed, so any change from
	/// the Start pose enables rendering once.
	/// </summary>
	protected void EnableRenderersAfterMotionDetected()
	{
		if( !hasStartedTracking )
		{
			if( lastRotation.eulerAngles.x != transform.rotation.eulerAngles.x )
			{
				hasStartedTracking = true;
				trackedController.EnableAllRendering();
			}
		}
	}

	// We piggy-back off the these functions already used by the SteamVR Trigger
	protected void HandleIndexTriggerPulled()
	{
		trackedController.InteractDown();
	}

	// We piggy-back off the these functions already used by the SteamVR Trigger
	protected void HandleIndexTriggerReleased()
	{
		trackedController.InteractReleased();
	}

	// We piggy-back off the these functions already used by the SteamVR Grip
	protected void HandleHandTriggerPulled()
	{
		trackedController.GrabDown();
	}

	// We piggy-back off the these functions already used by the SteamVR Grip
	protected void HandleHandTriggerReleased()
	{
		trackedController.GrabReleased();
	}

	// We piggy-back off the these functions already used by the SteamVR Menu Button
	protected void HandleButtonOnePressed()
	{
		trackedController.GrabMenuDown();
	}

	// We piggy-back off the these functions already used by the SteamVR Menu Button
	protected void HandleButtonOneReleased()
	{
		trackedController.GrabMenuReleased();
	}

	// Handle all Haptic events by using vibrations.
	private void HandleHapticEvent( KTTrackedController.HapticType hapticType, float intensity )
	{
		// Breaking is synthesized per call instead of looked up, because its strength scales with
		// intensity.
		if( hapticType == KTTrackedController.HapticType.Breaking )
		{
			// Simulate a vibrating sensation while moving a brittle object around
			for( int i = 0; i < 10; i++ )
			{
				// Every third sample is zero to make a buzz; e.g. intensity 0.5 gives
				// 0,127,127,0,127,127,0,127,127,0. Intensity above about 1 overflows the byte
				// cast.
				haptics[ i ] = ( byte )( ( i % 3 == 0 ) ? 0 : ( intensity * 255 ));
			}

			// The shared haptics buffer is reused, so each call overwrites the previous samples.
			oculusTouchDevice.MixHapticsClip( new OVRHapticsClip( haptics, 10 ));
		}
		else if( hapticClips.ContainsKey( hapticType ))
		{
			oculusTouchDevice.MixHapticsClip( hapticClips[ hapticType ] );
		}
		else
		{
			// Unmapped types are logged, not thrown, so a missing curve only silences feedback.
			logger.ErrorFormat( "No haptics clip defined for haptic event: {0}", hapticType );
		}
	}

	// Simple function to handle mapping Steam VR buttons to the correct VR Mouse buttons
	protected float GetAxis( KMHoldable.AxisEnum axis )
	{
		Vector2 joystick = oculusTouchDevice.Joystick;

		// Oculus maps the grip and trigger to their analog values, unlike the binary grip on
		// SteamVR.
		switch( axis )
		{
			case KMHoldable.AxisEnum.X:
			return joystick.x;
			case KMHoldable.AxisEnum.Y:
			return joystick.y;
			case KMHoldable.AxisEnum.XY_Grip:
			return oculusTouchDevice.GripTrigger;
			case KMHoldable.AxisEnum.Z_Trigger:
			return oculusTouchDevice.Trigger;
			default:
			return 0f;
		}
	}

	// Simple function to handle mapping Steam VR buttons to the correct VR Mouse buttons
	protected bool GetButtonState( KMHoldable.ButtonEnum button )
	{
		switch( button )
		{
			// Button Three/Four map to the A/X and B/Y face buttons; any other button reads as not
			// pressed.
			case KMHoldable.ButtonEnum.Three:
			return oculusTouchDevice.Button1;
			case KMHoldable.ButtonEnum.Four:
			return oculusTouchDevice.Button2;
		
			case KMHoldable.ButtonEnum.TouchPadClick:
			return oculusTouchDevice.ButtonJoystick;
			
			default:
			return false;
		}
	}
}
