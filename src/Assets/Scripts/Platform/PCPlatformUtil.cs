using UnityEngine.VR;

namespace Assets.Scripts.Platform
{
	public class PCPlatformUtil : AbstractPlatformUtil
	{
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
