/*
 * Holds the bomb spawn point; GameplayState falls back to the room's transform.
 */
using UnityEngine;

public class GameplayRoom : MonoBehaviour
{
	public Transform BombSpawnPosition;
}
