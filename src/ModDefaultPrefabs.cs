using UnityEngine;

/// <summary>
/// The game's own holdables that a mod's setup room is given.
/// </summary>
public class ModDefaultPrefabs : MonoBehaviour
{
	public GameObject FreeplayDevicePrefab;
	public GameObject BombBinderPrefab;
	public GameObject DossierPrefab;
	public GameObject ModManagerHoldablePrefab;
}
