using Assets.Scripts.VR;
using UnityEngine.VR;

namespace Assets.Scripts.Platform
{
	public class PCPlatformUtil : AbstractPlatformUtil
	{
		protected override void Awake()
		{
			base.Awake();
			// Only an OpenVR device gets a SteamVR device; otherwise VRDevice stays as base.Awake
			// left it.
			if (IsVRMode() && VRSettings.loadedDeviceName == "OpenVR")
			{
				VRDevice = new KTSteamVRDevice();
			}
		}

		public override bool IsVRMode()
		{
			return VRSettings.enabled;
		}

		public override bool AreModsSupported()
		{
			return true;
		}
	}
}
