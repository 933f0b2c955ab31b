using UnityEngine;

/// <summary>
/// The game's own setup room: a grid of 20 cells in rows of 5, with a spawn point for each of its four holdables.
/// </summary>
public static class SetupRoomLayout
{
	public static SetupRoom Create()
	{
		GameObject go = Layout.Prefab("SetupRoom");
		SetupRoom room = go.AddComponent<SetupRoom>();
		Selectable selectable = go.AddComponent<Selectable>();
		selectable.Children = new Selectable[20];
		selectable.ChildRowLength = 5;
		room.FreeplayDeviceSpawn = HoldableSpawnPoint.CreateHoldableSpawnPoint(Layout.Child(go, "FreeplayDeviceSpawn"), new Vector3(-0.3f, 1.2f, -1.2f), Quaternion.identity, 1, 0, 2);
		room.BombBinderSpawn = HoldableSpawnPoint.CreateHoldableSpawnPoint(Layout.Child(go, "BombBinderSpawn"), new Vector3(0f, 1.2f, -1.2f), Quaternion.identity, 2, 2, 2);
		room.ModManagerHoldableSpawn = HoldableSpawnPoint.CreateHoldableSpawnPoint(Layout.Child(go, "ModManagerHoldableSpawn"), new Vector3(0.15f, 1.2f, -1.2f), Quaternion.identity, 4, 3, 2);
		room.DossierSpawn = HoldableSpawnPoint.CreateHoldableSpawnPoint(Layout.Child(go, "DossierSpawn"), new Vector3(0.3f, 1.2f, -1.2f), Quaternion.identity, 3, 4, 2);
		room.PlayerSpawnPosition = Layout.Child(go, "PlayerSpawnPosition").transform;
		ModDefaultPrefabs prefabs = ModManager.Instance.ModDefaultPrefabs;
		room.FreeplayDevicePrefab = prefabs.FreeplayDevicePrefab;
		room.BombBinderPrefab = prefabs.BombBinderPrefab;
		room.DossierMenuPrefab = prefabs.DossierPrefab;
		room.ModManagerHoldablePrefab = prefabs.ModManagerHoldablePrefab;
		return room;
	}

	/// <summary>
	/// A holdable of the room, picked up by selecting it.
	/// </summary>
	public static GameObject Holdable(string name)
	{
		GameObject go = Layout.Prefab(name);
		go.AddComponent<FloatingHoldable>();
		go.AddComponent<Selectable>();
		return go;
	}
}
