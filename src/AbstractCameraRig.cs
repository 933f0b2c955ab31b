using UnityEngine;

public abstract class AbstractCameraRig : MonoBehaviour
{
	public abstract void Initialize();
	public abstract Vector3 GetForward();
	public abstract Transform GetActiveCenterTransform();
	public abstract Camera GetMainCamera();
	public abstract MirroredDisplayOverlay GetMirroredDisplayOverlay();

	/// <summary>
	/// Called when the player moves between the menus and gameplay.
	/// </summary>
	public abstract void PositionUpdated( bool isMenu );
}
