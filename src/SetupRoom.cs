using System.Collections.Generic;
using Assets.Scripts.Platform;
using UnityEngine;

public class SetupRoom : MonoBehaviour
{
	public HoldableSpawnPoint BombBinderSpawn;
	public HoldableSpawnPoint DossierSpawn;
	public HoldableSpawnPoint FreeplayDeviceSpawn;
	public HoldableSpawnPoint ModManagerHoldableSpawn;
	public List<HoldableSpawnPoint> HoldableSpawnPoints = new List<HoldableSpawnPoint>();
	public Transform PlayerSpawnPosition;
	public GameObject CameraAnimator;
	public GameObject FreeplayDevicePrefab;
	public GameObject BombBinderPrefab;
	public GameObject DossierMenuPrefab;
	public GameObject ModManagerHoldablePrefab;

	protected void OnEnable()
	{
		UpdateQualityLevel();
	}

	protected virtual void UpdateQualityLevel()
	{
		QualitySettings.SetQualityLevel(AbstractPlatformUtil.Instance.OriginalQualityLevel);
	}
}
