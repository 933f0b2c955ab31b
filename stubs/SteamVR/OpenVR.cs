// Stand-in for the OpenVR API (Valve.VR): Init/Shutdown and the render-models interface, which answers component states from poses that a run sets.
using System.Collections.Generic;

namespace Valve.VR
{
	public enum EVRInitError { None = 0 }

	public enum EVRApplicationType { VRApplication_Other = 0 }

	public enum EVRButtonId { k_EButton_ApplicationMenu = 1, k_EButton_Grip = 2, k_EButton_Axis0 = 32, k_EButton_Axis1 = 33 }

	[System.Flags]
	public enum EVRComponentProperty { IsVisible = 2 }

	/// <summary>A 3x4 row-major pose (rotation columns, then translation) in right-handed tracking space.</summary>
	public struct HmdMatrix34_t
	{
		public float m0, m1, m2, m3, m4, m5, m6, m7, m8, m9, m10, m11;
	}

	public struct VRControllerState_t
	{
		public ulong ulButtonPressed;
	}

	public struct RenderModel_ControllerMode_State_t
	{
	}

	public struct RenderModel_ComponentState_t
	{
		public HmdMatrix34_t mTrackingToComponentRenderModel;
		public HmdMatrix34_t mTrackingToComponentLocal;
		public uint uProperties;
	}

	public class CVRRenderModels
	{
		private Dictionary<string, RenderModel_ComponentState_t> states = new Dictionary<string, RenderModel_ComponentState_t>();

		/// <summary>Stand-in only: the state GetComponentState answers for this model's component.</summary>
		public void SetComponentState( string renderModelName, string componentName, RenderModel_ComponentState_t state )
		{
			states[ renderModelName + "/" + componentName ] = state;
		}

		public bool GetComponentState( string pchRenderModelName, string pchComponentName, ref VRControllerState_t pControllerState, ref RenderModel_ControllerMode_State_t pState, ref RenderModel_ComponentState_t pComponentState )
		{
			return states.TryGetValue( pchRenderModelName + "/" + pchComponentName, out pComponentState );
		}
	}

	public class OpenVR
	{
		/// <summary>Stand-in only: the one render-models interface, and how often Init and Shutdown ran.</summary>
		public static readonly CVRRenderModels Models = new CVRRenderModels();
		public static int InitCount, ShutdownCount;
		private static bool initialized;

		public static void Init( ref EVRInitError peError, EVRApplicationType eApplicationType )
		{
			initialized = true;
			InitCount++;
			peError = EVRInitError.None;
		}

		public static void Shutdown()
		{
			initialized = false;
			ShutdownCount++;
		}

		/// <summary>Only there while OpenVR runs: initialized here or by the engine's own VR device.</summary>
		public static CVRRenderModels RenderModels
		{
			get { return initialized || SteamVR.usingNativeSupport ? Models : null; }
		}
	}
}
