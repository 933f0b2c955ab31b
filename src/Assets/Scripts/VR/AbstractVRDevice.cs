using System.Collections.Generic;

namespace Assets.Scripts.VR
{
	public abstract class AbstractVRDevice
	{
		/// <summary>
		/// Each platform supplies these; PCPlatformUtil makes a SteamVR one only under OpenVR.
		/// </summary>
		public abstract bool IsHMDPresent();
		public abstract void RecenterGameCamera();
		public abstract List<KTTrackedController> GetTrackedControllers();
		public abstract float GetDeviceResetOrientationTime();
		public abstract void SetMirrorDisplay( bool shouldMirror );
		public abstract bool IsMirrorDisplay();
	}
}
