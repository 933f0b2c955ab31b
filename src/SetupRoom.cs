/*
 * Fills a setup room with its holdables and hands input to it. SpawnHoldables creates each prefab
 * under the room and makes sure it has a Selectable and a FloatingHoldable. It stores that
 * Selectable in the cell of the room's own Selectable grid that its spawn point names. Only after
 * every spawn does Init give each cell its x, y and parent, which SelectableManager's moves and
 * backing out depend on.
 */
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

	/// <summary>
	/// Puts the four holdables at their spawn points, and the mods' setup-room holdables at the extra ones, each in
	/// its cell of the room's grid, and makes the room the root of input.
	/// </summary>
	public void SpawnHoldables()
	{
		Selectable selectable = GetComponent<Selectable>();
		Spawn(FreeplayDevicePrefab, FreeplayDeviceSpawn, selectable);
		Spawn(BombBinderPrefab, BombBinderSpawn, selectable);
		Spawn(DossierMenuPrefab, DossierSpawn, selectable);
		Spawn(ModManagerHoldablePrefab, ModManagerHoldableSpawn, selectable);
		// With mods off, the list is empty, so only the four fixed holdables are placed.
		List<ModHoldable> modHoldables = ModManager.Instance.AreModsEnabled() ? ModManager.Instance.GetSetupRoomHoldables() : new List<ModHoldable>();
		// Mod holdables pair with the extra spawn points in order, and the loop stops at the
		// shorter list: three mod holdables with two points leave the third unspawned.
		for (int i = 0; i < modHoldables.Count && i < HoldableSpawnPoints.Count; i++)
		{
			Spawn(modHoldables[i].gameObject, HoldableSpawnPoints[i], selectable);
		}
		// Init must follow the spawns, since it reads Children to set each cell's place and
		// parent.
		selectable.Init();
		KTInputManager.Instance.RootSelectable = selectable;
		KTInputManager.Instance.SelectRootDefault();
	}

	protected void Spawn(GameObject prefab, HoldableSpawnPoint spawnPoint, Selectable roomSelectable)
	{
		GameObject holdable = Instantiate(prefab, spawnPoint.HoldablePosition, spawnPoint.HoldableRotation, transform);
		Selectable selectable = holdable.GetComponent<Selectable>() ?? holdable.AddComponent<Selectable>();
		if (holdable.GetComponent<FloatingHoldable>() == null)
		{
			holdable.AddComponent<FloatingHoldable>();
		}
		// Row times row length plus column: with ChildRowLength 5, column 3 of row 2 is cell 13;
		// an index past the array's end throws.
		roomSelectable.Children[spawnPoint.SelectableIndexY * roomSelectable.ChildRowLength + spawnPoint.SelectableIndexX] = selectable;
	}

	protected void OnEnable()
	{
		// Runs on each enable, putting quality back to the platform's original level.
		UpdateQualityLevel();
	}

	protected virtual void UpdateQualityLevel()
	{
		QualitySettings.SetQualityLevel(AbstractPlatformUtil.Instance.OriginalQualityLevel);
	}
}
