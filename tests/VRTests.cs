using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Platform;
using UnityEngine;
using Valve.VR;
using Xunit;

[Collection("Engine")]
public class VRTests
{
	/// <summary>
	/// Resets the SteamVR and Oculus input fakes and the right haptic channel before entering the
	/// setup room, so presses, axes and queued pulses from an earlier test cannot leak into this
	/// one.
	/// </summary>
	private static GameObject StartVR(string device)
	{
		SteamVR_Controller.Reset();
		OVRInput.Reset();
		OVRHaptics.Channels[1].Clear();
		TestGame.ToSetupRoom("-vrmode", device);
		return SceneManager.Instance.PlayerController;
	}

	/// <summary>
	/// Rotations leave float error in transformed vectors, so vectors are compared within 1e-4
	/// rather than exactly.
	/// </summary>
	private static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-4f, expected + " != " + actual);
	}

	[Fact]
	public void SteamVRClicksAxesAndButtonsReachTheTrackedController()
	{
		StartVR("OpenVR");
		List<KTTrackedController> controllers = AbstractPlatformUtil.Instance.VRDevice.GetTrackedControllers();
		// SteamVR device index n drives controllers[n - 1]: Input(1) moves controllers[0] here,
		// and Input(2) moves controllers[1] in the velocity test.
		Assert.Equal(2, controllers.Count);
		KTTrackedController hand = controllers[0];
		SteamVR_Controller.Device device = SteamVR_Controller.Input(1);
		// With Axis1 and the application menu held, the hand is interacting, grabbing and holding
		// the grab menu, and button Three reads as pressed.
		device.SetPress(EVRButtonId.k_EButton_Axis1, true);
		device.SetPress(EVRButtonId.k_EButton_ApplicationMenu, true);
		device.SetAxis(EVRButtonId.k_EButton_Axis0, new Vector2(0.3f, -0.7f));
		device.SetAxis(EVRButtonId.k_EButton_Axis1, new Vector2(0.9f, 0f));
		Player.Frame();
		Assert.True(hand.IsInteracting && hand.IsGrabbing && hand.IsGrabMenuHeld);
		Assert.Same(hand, KTTrackedController.LastUsed);
		Assert.Equal(0.3f, hand.OnGetAxis(KMHoldable.AxisEnum.X));
		Assert.Equal(-0.7f, hand.OnGetAxis(KMHoldable.AxisEnum.Y));
		Assert.Equal(0.9f, hand.OnGetAxis(KMHoldable.AxisEnum.Z_Trigger));
		Assert.Equal(0f, hand.OnGetAxis(KMHoldable.AxisEnum.XY_Grip));
		Assert.True(hand.OnGetButtonState(KMHoldable.ButtonEnum.Three));
		Assert.False(hand.OnGetButtonState(KMHoldable.ButtonEnum.TouchPadClick));
		// Input sent to device 1 must leave the other controller idle.
		Assert.False(controllers[1].IsInteracting);

		device.SetPress(EVRButtonId.k_EButton_Axis1, false);
		device.SetPress(EVRButtonId.k_EButton_ApplicationMenu, false);
		// The touchpad click and grip do not count as interacting or grabbing; the grip shows up
		// only as XY_Grip = 1.
		device.SetPress(EVRButtonId.k_EButton_Axis0, true);
		device.SetPress(EVRButtonId.k_EButton_Grip, true);
		Player.Frame();
		Assert.False(hand.IsInteracting || hand.IsGrabbing || hand.IsGrabMenuHeld);
		Assert.True(hand.OnGetButtonState(KMHoldable.ButtonEnum.TouchPadClick));
		Assert.Equal(1f, hand.OnGetAxis(KMHoldable.AxisEnum.XY_Grip));
	}

	[Fact]
	public void ATriggerPullPicksUpTheHighlightedHoldableWithAGrabPulseAndTheMenuButtonPutsItDown()
	{
		StartVR("OpenVR");
		SelectableManager selection = KTInputManager.Instance.SelectableManager;
		FloatingHoldable holdable = selection.GetCurrentSelectable().GetComponent<FloatingHoldable>();
		SteamVR_Controller.Device device = SteamVR_Controller.Input(1);
		device.SetPress(EVRButtonId.k_EButton_Axis1, true);
		Player.RunFrames(20);
		Assert.Same(holdable, selection.GetCurrentFloatingHoldable());
		// 1999 is 3999 * 0.5 truncated to ushort, the same value the haptic-type test expects for
		// any 0.5-strength type.
		Assert.Equal(8, device.Pulses.Count(p => p == 1999));
		device.SetPress(EVRButtonId.k_EButton_ApplicationMenu, true);
		Player.Frame();
		Assert.Null(selection.GetCurrentFloatingHoldable());

		// The same pick-up and put-down must work on Oculus, where the trigger is analogue and the
		// put-down button is Button.One.
		StartVR("Oculus");
		selection = KTInputManager.Instance.SelectableManager;
		holdable = selection.GetCurrentSelectable().GetComponent<FloatingHoldable>();
		OVRInput.Set(OVRInput.Controller.RTouch, OVRInput.Axis1D.PrimaryIndexTrigger, 0.8f);
		Player.Frame();
		Assert.Same(holdable, selection.GetCurrentFloatingHoldable());
		// After one frame a lone grab leaves 32 bytes queued on the right channel.
		Assert.Equal(32, OVRHaptics.Channels[1].Queue.Count);
		OVRInput.Set(OVRInput.Controller.RTouch, OVRInput.Button.One, true);
		Player.Frame();
		Assert.Null(selection.GetCurrentFloatingHoldable());
	}

	[Fact]
	public void SteamVRVelocitiesTurnIntoWorldSpaceThroughTheParent()
	{
		GameObject player = StartVR("OpenVR");
		// The player is yawed 90°, so local velocity (0, 0, 2) becomes world (2, 0, 0) and angular
		// velocity (1, 0, 0) becomes (0, 0, -1).
		player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		SteamVR_Controller.Device device = SteamVR_Controller.Input(2);
		device.velocity = new Vector3(0f, 0f, 2f);
		device.angularVelocity = new Vector3(1f, 0f, 0f);
		Player.Frame();
		KTTrackedController hand = AbstractPlatformUtil.Instance.VRDevice.GetTrackedControllers()[1];
		Near(new Vector3(2f, 0f, 0f), hand.Velocity);
		Near(new Vector3(0f, 0f, -1f), hand.AngularVelocity);
	}

	[Fact]
	public void SteamVRHapticTypesPulseForTheirLength()
	{
		StartVR("OpenVR");
		KTTrackedController hand = AbstractPlatformUtil.Instance.VRDevice.GetTrackedControllers()[0];
		// Both arrays are indexed by the HapticType value. Each pulse is 3999 * strength
		// truncated, e.g. 0.2 gives 799.8, stored as 799.
		float[] lengths = { 0.075f, 0.05f, 0.1f, 0.12f, 0.075f, 0.1f, 1.2f };
		float[] strengths = { 0.2f, 0.2f, 0.5f, 0.5f, 0.5f, 0.5f, 0.85f };
		List<ushort> pulses = SteamVR_Controller.Input(1).Pulses;
		for (int type = 0; type < lengths.Length; type++)
		{
			pulses.Clear();
			hand.OnHapticEvent((KTTrackedController.HapticType)type, 1f);
			// 80 frames must cover the longest type, 1.2 s, at Player.FrameTime, or later pulses
			// would be cut off.
			Player.RunFrames(80);
			int frames = 0;
			// Counts frame steps strictly below the length with the same float accumulation, e.g.
			// with 0.02 s frames a 0.075 s type gives 4 pulses.
			for (float t = 0; t < lengths[type]; t += Player.FrameTime)
			{
				frames++;
			}
			Assert.Equal(frames, pulses.Count);
			Assert.All(pulses, p => Assert.Equal((ushort)(3999 * strengths[type]), p));
		}
	}

	[Fact]
	public void ControllerTopsFadeInAsTheyComeClose()
	{
		GameObject player = StartVR("OpenVR");
		KTSteamVRController[] controllers = player.GetComponentsInChildren<KTSteamVRController>();
		// At 0.175 apart, the near top shows alpha 0.05 and a rim red of 0.5.
		controllers[1].transform.localPosition = new Vector3(0.175f, 0f, 0f);
		Player.Frame();
		Material top = controllers[0].ControllerTop.GetComponent<Renderer>().sharedMaterial;
		Assert.Equal(0.05f, top.color.a, 4);
		Assert.Equal(0.5f, top.GetColor("_RimColor").r, 4);
		GameObject otherTop = controllers[1].ControllerTop;
		// Without the other controller's top there is nothing to fade against, so alpha drops to
		// 0.
		controllers[1].ControllerTop = null;
		Player.Frame();
		Assert.Equal(0f, top.color.a);
		controllers[1].ControllerTop = otherTop;

		// At 1 m apart both tops are fully transparent.
		controllers[1].transform.localPosition = new Vector3(0f, 0f, 1f);
		Player.Frame();
		Assert.Equal(0f, top.color.a);
		Assert.Equal(0f, controllers[1].ControllerTop.GetComponent<Renderer>().sharedMaterial.color.a);
	}

	[Fact]
	public void RecenterPutsTheRigBaseAtTheHeadAndMenusLowerTheRig()
	{
		GameObject player = StartVR("OpenVR");
		KTSteamVRCameraRig rig = player.GetComponentInChildren<KTSteamVRCameraRig>();
		// The head is offset and yawed 90°. Recentering must bring it to x = z = 0 at the same
		// height and turn it to face world forward.
		rig.CameraPosition.transform.localPosition = new Vector3(1f, 1.6f, 2f);
		rig.CameraPosition.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
		AbstractPlatformUtil.Instance.VRDevice.RecenterGameCamera();
		Near(new Vector3(0f, 1.6f, 0f), rig.CameraPosition.transform.position);
		Near(Vector3.forward, rig.CameraPosition.transform.forward);

		// True lowers the rig by 1.265; false puts it back at the origin.
		rig.PositionUpdated(true);
		Near(new Vector3(0f, -1.265f, 0f), rig.transform.localPosition);
		rig.PositionUpdated(false);
		Near(Vector3.zero, rig.transform.localPosition);
	}

	[Fact]
	public void RenderModelPosesVisibleComponentsAndShutsDownOpenVRItStarted()
	{
		GameObject player = StartVR("OpenVR");
		// m3, m7 and m11 hold the translation (0.1, 0.2, 0.3). The z sign flips into Unity's
		// left-handed space, giving (0.1, 0.2, -0.3).
		OpenVR.Models.SetComponentState("vr_controller_vive_1_5", "trigger", new RenderModel_ComponentState_t
		{
			mTrackingToComponentRenderModel = new HmdMatrix34_t { m0 = 1f, m5 = 1f, m10 = 1f, m3 = 0.1f, m7 = 0.2f, m11 = 0.3f },
			uProperties = (uint)EVRComponentProperty.IsVisible
		});
		// A default state lacks the IsVisible flag, so the trackpad is hidden, while body, which
		// has no state set, stays active.
		OpenVR.Models.SetComponentState("vr_controller_vive_1_5", "trackpad", new RenderModel_ComponentState_t());
		int inits = OpenVR.InitCount, shutdowns = OpenVR.ShutdownCount;
		Player.Frame();
		Transform model = player.GetComponentInChildren<KTSteamRenderModel>().transform;
		Near(new Vector3(0.1f, 0.2f, -0.3f), model.Find("trigger").localPosition);
		Assert.True(model.Find("trigger").gameObject.activeSelf && model.Find("body").gameObject.activeSelf);
		Assert.False(model.Find("trackpad").gameObject.activeSelf);
		// Posing components during a frame must not initialise OpenVR again.
		Assert.Equal(inits, OpenVR.InitCount);

		// With VR disabled, the render model starts and stops OpenVR itself, two of each, and
		// leaves RenderModels null.
		UnityEngine.VR.VRSettings.enabled = false;
		Player.Frame();
		Assert.Equal(inits + 2, OpenVR.InitCount);
		Assert.Equal(shutdowns + 2, OpenVR.ShutdownCount);
		Assert.Null(OpenVR.RenderModels);
	}

	[Fact]
	public void TouchEventsValuesAndRenderingAfterFirstMove()
	{
		GameObject player = StartVR("Oculus");
		KTTrackedController hand = player.transform.Find("RTouch").GetComponent<KTTrackedController>();
		Renderer model = hand.GetComponentInChildren<Renderer>();
		OVRInput.Set(OVRInput.Controller.RTouch, OVRInput.Axis1D.PrimaryIndexTrigger, 0.8f);
		OVRInput.Set(OVRInput.Controller.RTouch, OVRInput.Axis1D.PrimaryHandTrigger, 0.6f);
		OVRInput.Set(OVRInput.Controller.RTouch, OVRInput.Axis2D.PrimaryThumbstick, new Vector2(0.2f, -0.4f));
		OVRInput.Set(OVRInput.Controller.RTouch, OVRInput.Button.One, true);
		Player.Frame();
		Assert.True(hand.IsInteracting && hand.IsGrabbing && hand.IsGrabMenuHeld);
		Assert.Same(hand, KTTrackedController.LastUsed);
		Assert.Equal(0.6f, hand.OnGetAxis(KMHoldable.AxisEnum.XY_Grip));
		Assert.Equal(-0.4f, hand.OnGetAxis(KMHoldable.AxisEnum.Y));
		Assert.True(hand.OnGetButtonState(KMHoldable.ButtonEnum.Three));
		// The Touch animator follows the raw trigger value, but the model stays hidden until the
		// hand first moves.
		Assert.Equal(0.8f, model.GetComponent<Animator>().GetFloat("Trigger"));
		Assert.False(model.enabled);

		// A 0.1 trigger ends interacting while the 0.6 hand trigger keeps grabbing, and the
		// rotation counts as the first move.
		OVRInput.Set(OVRInput.Controller.RTouch, OVRInput.Axis1D.PrimaryIndexTrigger, 0.1f);
		hand.transform.localRotation = Quaternion.Euler(10f, 0f, 0f);
		Player.Frame();
		Assert.False(hand.IsInteracting);
		Assert.True(hand.IsGrabbing);
		Assert.True(model.enabled);
	}

	[Fact]
	public void TouchHapticsMixClipsAndMakeBreakingOnTheFly()
	{
		GameObject player = StartVR("Oculus");
		KTTrackedController hand = player.transform.Find("RTouch").GetComponent<KTTrackedController>();
		List<byte> queue = OVRHaptics.Channels[1].Queue;
		hand.OnHapticEvent(KTTrackedController.HapticType.Breaking, 0.5f);
		// Breaking at 0.5 queues at once, with no frame needed: ten bytes alternating 0 with pairs
		// of 127.
		Assert.Equal(new byte[] { 0, 127, 127, 0, 127, 127, 0, 127, 127, 0 }, queue);
		hand.OnHapticEvent(KTTrackedController.HapticType.Grab, 1f);
		Assert.Equal(38, queue.Count);
		// Grab is mixed into the bytes already queued, so the head of the queue differs from the
		// Breaking pattern.
		Assert.Equal(new byte[] { 153, 255, 255, 153 }, queue.Take(4));
		Player.Frame();
		Assert.Equal(32, queue.Count);
	}
}
