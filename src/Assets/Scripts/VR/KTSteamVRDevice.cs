/*
 * Adapts the abstract VR device to a SteamVR camera rig. It reports a headset as always present,
 * looks the rig up each time it is needed, and passes recentering and controller lookup through to
 * that rig.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.VR
{
	public class KTSteamVRDevice : AbstractVRDevice
	{
		public override bool IsHMDPresent() { return true; }

		protected KTSteamVRCameraRig GetCameraRig()
		{
			// Prefers the rig under the scene manager's player controller. With no scene manager
			// instance, it falls back to a search of the whole scene.
			return SceneManager.Instance != null ? SceneManager.Instance.PlayerController.GetComponentInChildren<KTSteamVRCameraRig>()
					: Object.FindObjectOfType<KTSteamVRCameraRig>();
		}

		public override void RecenterGameCamera()
		{
            if( IsHMDPresent() )
            {
                GetCameraRig().ResetOrigin();
            }
        }

		public override List<KTTrackedController> GetTrackedControllers() { return GetCameraRig().GetTrackedControllers(); }

		public override float GetDeviceResetOrientationTime() { return 0.1f; }

		public override void SetMirrorDisplay(bool shouldMirror)
		{
		}

		public override bool IsMirrorDisplay()
		{
			return UnityEngine.VR.VRSettings.showDeviceView;
		}
	}
}
