/*
 * Each frame, moves and shows or hides the child parts of a controller model to match what
 * SteamVR's render-model interface reports. The inputs are the fixed model name, the tracked
 * device's controller state and the mode state. Each child is matched by name to a model
 * component, and an "attach" child under a part is given a world placement from that component's
 * local transform. The nested holder fetches the interface, starts OpenVR itself when SteamVR is
 * not already running, and shuts it down again on dispose.
 */
using System;
using UnityEngine;

using Valve.VR;
using KMHelper;

[ExecuteInEditMode]
public class KTSteamRenderModel : MonoBehaviour
{
	public SteamVR_TrackedObject.EIndex index = SteamVR_TrackedObject.EIndex.None;
	public string modelOverride;
	public bool updateDynamically = true;
	public GameObject controllerTop;
	
	public RenderModel_ControllerMode_State_t controllerModeState;
	public const string k_localTransformName = "attach";

	void Awake()
	{
		// Force it to have the standard SteadCam render model that SteamVR uses.
		renderModelName = "vr_controller_vive_1_5";
	}

	public string renderModelName { get; private set; }
	
	void Update()
	{
		if( updateDynamically )
		{
			UpdateComponents();
		}
	}

	public void UpdateComponents()
	{
		var t = transform;
		// With no children there is nothing to place, so the interface is never opened.
		if( t.childCount == 0 )
		{
			return;
		}

		// The using block disposes the holder at the end of this call, so an OpenVR session
		// started here lasts for one update only.
		using( var holder = new RenderModelInterfaceHolder() )
		{
			var renderModels = holder.instance;
			if( renderModels == null )
			{
				return;
			}

			// With index None, this all-zero state is what gets passed to the interface.
			var currentState = new VRControllerState_t();
			
			if( index != SteamVR_TrackedObject.EIndex.None )
			{
				var device = SteamVR_Controller.Input( (int)index );
				currentState = device.GetState();
			}

			for( int i = 0; i < t.childCount; i++ )
			{
				var child = t.GetChild( i );
				var stateBuffer = new RenderModel_ComponentState_t();
				// A child with no matching component, or a call that fails, is left as it was.
				if( renderModels.GetComponentState( renderModelName, child.name, ref currentState, ref controllerModeState, ref stateBuffer ) )
				{
					var xform = new SteamVR_Utils.RigidTransform( stateBuffer.mTrackingToComponentRenderModel );
					child.localPosition = xform.pos;
					child.localRotation = xform.rot;

					var attach = child.Find( k_localTransformName );
					if( attach != null )
					{
						SteamVR_Utils.RigidTransform attachInfo = new SteamVR_Utils.RigidTransform( stateBuffer.mTrackingToComponentLocal );
						attach.position = t.TransformPoint( attachInfo.pos );
						attach.rotation = t.rotation * attachInfo.rot;
					}

					// Pass along visibility of component from input features:
					bool visible = ( stateBuffer.uProperties & (uint)EVRComponentProperty.IsVisible ) != 0;
					// Calls SetActive only when visibility actually changes.
					if( child.gameObject.activeSelf != visible )
					{
						child.gameObject.SetActive( visible );
					}
				}
			}
		}
	}

	/// <summary>
	/// Fetches the render-model interface lazily and undoes any OpenVR start it made itself.
	/// </summary>
	public sealed class RenderModelInterfaceHolder : IDisposable
	{
		private bool needsShutdown = false;
		private bool failedLoadInterface = false;
		private CVRRenderModels _instance;
		public CVRRenderModels instance
		{
			get
			{
				// A failed load is remembered, so later reads return null without trying OpenVR
				// again.
				if( _instance == null && !failedLoadInterface )
				{
					if( !SteamVR.active && !SteamVR.usingNativeSupport )
					{
						var error = EVRInitError.None;
						OpenVR.Init( ref error, EVRApplicationType.VRApplication_Other );
						// Records that this holder started OpenVR; only in that case does Dispose
						// shut it down.
						needsShutdown = true;
					}

					_instance = OpenVR.RenderModels;

					if( _instance == null )
					{
						failedLoadInterface = true;
					}
				}

				return _instance;
			}
		}

		public void Dispose()
		{
			if( needsShutdown )
			{
				OpenVR.Shutdown();
			}
		}
	}
}
