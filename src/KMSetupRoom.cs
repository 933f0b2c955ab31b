using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mod's setup room; ModSetupRoom builds the room from it.
/// </summary>
public class KMSetupRoom : MonoBehaviour
{
	public Transform BombBinderSpawn;
	public Transform DossierSpawn;
	public Transform FreeplayDeviceSpawn;
	public Transform ModManagerHoldableSpawn;
	public Transform PlayerSpawnPosition;
	public GameObject CameraAnimator;
	public List<KMHoldableSpawnPoint> HoldableSpawnPoints = new List<KMHoldableSpawnPoint>();
	public bool UseModQualitySettings;
}
