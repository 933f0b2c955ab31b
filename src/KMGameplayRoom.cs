using UnityEngine;

/// <summary>
/// A mod's gameplay room; ModGameplayRoom builds the room from it.
/// </summary>
public class KMGameplayRoom : MonoBehaviour
{
	public Transform BombSpawnPosition;
}
