using UnityEngine;

/// <summary>
/// Where a setup-room holdable stands, the pose it is given and its cell in the room's selection grid.
/// </summary>
public class HoldableSpawnPoint : MonoBehaviour
{
	public Vector3 HoldablePosition;
	public Quaternion HoldableRotation;
	public int SelectableIndexX;
	public int SelectableIndexY;

	public static HoldableSpawnPoint CreateHoldableSpawnPoint(GameObject go, Vector3 position, Quaternion rotation, int index, int selectableIndexX, int selectableIndexY)
	{
		HoldableSpawnPoint spawnPoint = go.AddComponent<HoldableSpawnPoint>();
		spawnPoint.HoldablePosition = position;
		spawnPoint.HoldableRotation = rotation;
		spawnPoint.SelectableIndexX = selectableIndexX;
		spawnPoint.SelectableIndexY = selectableIndexY;
		return spawnPoint;
	}
}
