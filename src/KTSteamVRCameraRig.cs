using System.Collections.Generic;
using UnityEngine;

public class KTSteamVRCameraRig : AbstractCameraRig
{
	public GameObject CameraObject;
	public MirroredDisplayOverlay MirroredDisplayOverlay;
	public GameObject CameraBasePivot;
	public GameObject CameraBasePosition;
	public GameObject CameraBaseOrigin;
	public GameObject CameraPosition;

	public KTSteamVRControllerList ControllerList;

	public override void Initialize()
	{}

	public override Vector3 GetForward()
	{
		return Vector3.forward; // SteamVR handles the orientation of their controllers
	}

	public override Transform GetActiveCenterTransform()
	{
		return CameraObject.transform;
	}

	public override Camera GetMainCamera()
	{
		return CameraObject.GetComponent<Camera>();
	}

	public override MirroredDisplayOverlay GetMirroredDisplayOverlay()
	{
		return MirroredDisplayOverlay;
	}

	/// <summary>
	/// Puts the rig's base on the floor and rotates and moves the base so the current head pose
	/// becomes the origin, keeping height.
	/// </summary>
	public void ResetOrigin()
	{
		// Make sure the base origin is on the ground
		CameraBaseOrigin.transform.position = new Vector3( CameraBaseOrigin.transform.position.x, 
			0, CameraBaseOrigin.transform.position.z );

		Transform parentOfPosition = CameraBasePosition.transform.parent;
		
		// Zero out camera pivot
		CameraBasePivot.transform.position = new Vector3( CameraPosition.transform.position.x, 0f, CameraPosition.transform.position.z );
		CameraBasePivot.transform.rotation = Quaternion.Euler( new Vector3( 0, CameraPosition.transform.rotation.eulerAngles.y, 0 ));

		// Temporarily move the camera position to the pivot so the pivot rotation
		// will rotate using the camera as origin.
		CameraBasePosition.transform.parent = CameraBasePivot.transform;
		CameraBasePivot.transform.localPosition = Vector3.zero;
		CameraBasePivot.transform.rotation = Quaternion.identity;
		CameraBasePosition.transform.parent = parentOfPosition;
	}

	public override void PositionUpdated( bool isMenu )
	{
		// The menu lowers the rig by 1.265 units; gameplay uses 0.
		float height = isMenu ? -1.265f : 0f;
		transform.localPosition = new Vector3( 0,height,0 );
	}

	public List< KTTrackedController > GetTrackedControllers()
	{
		return ControllerList.GetTrackedControllers();
	}
}
