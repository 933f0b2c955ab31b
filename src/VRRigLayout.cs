/*
 * Assembles the VR player object from named children and added components. Build picks a rig by
 * device name. SteamVRRig wires the camera hierarchy and two numbered controllers into the rig's
 * fields. TouchController gives each Oculus hand its device, tracker, model and haptic clips.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the VR player controller in code: the OpenVR camera rig with two controllers, or two Touch controllers.
/// </summary>
public static class VRRigLayout
{
	/// <summary>
	/// The player controller for the VR device the engine loaded ("Oculus" or "OpenVR").
	/// </summary>
	public static GameObject Build(string deviceName)
	{
		GameObject player = new GameObject("PlayerController");
		// While the player is inactive, components added beneath it do not run Awake, so the
		// fields set below are in place before activation starts them.
		player.SetActive(false);
		// Any device name other than "Oculus" gets the OpenVR rig.
		if (deviceName == "Oculus")
		{
			Layout.Child<Camera>(player, "Camera");
			TouchController(player, OVRInput.Controller.LTouch);
			TouchController(player, OVRInput.Controller.RTouch);
		}
		else
		{
			SteamVRRig(player);
		}
		player.SetActive(true);
		return player;
	}

	private static void SteamVRRig(GameObject player)
	{
		KTSteamVRCameraRig rig = Layout.Child<KTSteamVRCameraRig>(player, "CameraRig");
		rig.CameraBaseOrigin = Layout.Child(rig.gameObject, "CameraBaseOrigin");
		rig.CameraBasePivot = Layout.Child(rig.CameraBaseOrigin, "CameraBasePivot");
		rig.CameraBasePosition = Layout.Child(rig.CameraBaseOrigin, "CameraBasePosition");
		// CameraObject and CameraPosition are one object, the camera nested under
		// CameraBasePosition.
		rig.CameraObject = rig.CameraPosition = Layout.Child(rig.CameraBasePosition, "Camera");
		rig.CameraObject.AddComponent<Camera>();
		rig.MirroredDisplayOverlay = rig.CameraObject.AddComponent<MirroredDisplayOverlay>();
		rig.ControllerList = Layout.Child<KTSteamVRControllerList>(rig.CameraBasePosition, "Controllers");
		rig.ControllerList.trackedControllers = new List<KTTrackedController>();
		// Controllers are numbered 1 and 2. Each index goes to its SteamVR_TrackedController, and
		// each KTTrackedController joins the list in that order.
		for (uint index = 1; index <= 2; index++)
		{
			GameObject go = Layout.Child(rig.ControllerList.gameObject, "Controller " + index);
			go.AddComponent<SteamVR_TrackedController>().controllerIndex = index;
			rig.ControllerList.trackedControllers.Add(go.AddComponent<KTTrackedController>());
			KTSteamVRController controller = go.AddComponent<KTSteamVRController>();
			controller.ControllerTop = Layout.Child(go, "Top");
			controller.ControllerTop.AddComponent<MeshRenderer>().sharedMaterial = new Material("ControllerTop");
			Layout.Child(controller.ControllerTop, "Center");
			controller.RenderModel = Layout.Child<KTSteamRenderModel>(go, "Model");
			// The render model points at the same top object its controller holds.
			controller.RenderModel.controllerTop = controller.ControllerTop;
			foreach (string part in new[] { "body", "trigger", "trackpad" })
			{
				Layout.Child(controller.RenderModel.gameObject, part);
			}
		}
	}

	private static void TouchController(GameObject player, OVRInput.Controller hand)
	{
		// The child is named after the enum value, so the two hands get separate objects.
		GameObject go = Layout.Child(player, hand.ToString());
		go.AddComponent<KTOculusTouchDevice>().Controller = hand;
		go.AddComponent<KTTrackedController>();
		KTTouchController touch = go.AddComponent<KTTouchController>();
		touch.TouchDeviceModel = Layout.Child(go, "Model");
		touch.TouchDeviceModel.AddComponent<Animator>();
		touch.TouchDeviceModel.AddComponent<MeshRenderer>();
		// Clips for the haptic types SelectableManager plays, plus break force and explosion.
		// Holdable selection lasts 0.05 against 0.03 for other selectables, with the same single
		// point.
		touch.HapticClip_HoldableSelection = new HapticCurve { Duration = 0.05f, Points = new[] { 0.3f } };
		touch.HapticClip_InteractiveSelection = new HapticCurve { Duration = 0.03f, Points = new[] { 0.3f } };
		touch.HapticClip_Interaction = new HapticCurve { Duration = 0.1f, Points = new[] { 0.6f, 0f } };
		touch.HapticClip_Grab = new HapticCurve { Duration = 0.12f, Points = new[] { 0.6f } };
		touch.HapticClip_BreakForce = new HapticCurve { Duration = 0.1f, Points = new[] { 1f, 0f } };
		touch.HapticClip_Explosion = new HapticCurve { Duration = 1.2f, Points = new[] { 1f, 1f, 0f } };
	}
}
