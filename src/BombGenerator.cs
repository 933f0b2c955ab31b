using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Missions;
using UnityEngine;

/// <summary>
/// Makes a mission's bomb from its seed: the game's casing (two faces of six places, one kept for the timer), or a
/// mod's casing when the module count needs it; modules drawn from the pool (mods' modules join it when mods are
/// enabled, only they with OnlyMods), one of them needy when asked; widgets on the casing.
/// </summary>
public static class BombGenerator
{
	public const int MaxModules = 11;

	private static GameObject casingPrefab;
	private static List<BombComponent> modulePrefabs;
	private static List<Widget> widgetPrefabs;

	public static Bomb CreateBomb(Mission mission, int seed, Transform parent)
	{
		// Both generators are seeded alike, so the same seed gives the same bomb.
		System.Random random = new System.Random(seed);
		UnityEngine.Random.InitState(seed);
		bool mods = ModManager.Instance.AreModsEnabled();
		// The game's prefabs are built on the first call only and cached; the Mod type is left out
		// because mod modules come from ModManager.
		if (casingPrefab == null)
		{
			casingPrefab = CreateCasingPrefab();
			modulePrefabs = Enum.GetValues(typeof(ComponentTypeEnum)).Cast<ComponentTypeEnum>().Where(t => t != ComponentTypeEnum.Mod).Select(ModulePuzzle.CreatePrefab).ToList();
			widgetPrefabs = WidgetLayouts.CreateWidgetPrefabs();
		}
		// OnlyMods empties the base pool only while mods are enabled; otherwise it has no effect.
		List<BombComponent> pool = mods && mission.OnlyMods ? new List<BombComponent>() : new List<BombComponent>(modulePrefabs);
		List<Widget> widgets = new List<Widget>(widgetPrefabs);
		GameObject casing = casingPrefab;
		if (mods)
		{
			pool.AddRange(ModManager.Instance.GetSolvableBombModules());
			pool.AddRange(ModManager.Instance.GetNeedyModules().Cast<BombComponent>());
			widgets.AddRange(ModManager.Instance.GetWidgets());
			// Takes the first mod casing with more anchors than ModuleCount. A mod casing is used
			// only above MaxModules, so 12 modules need a casing with at least 13 anchors.
			Bomb modCasing = ModManager.Instance.GetBombs().FirstOrDefault(b => b.GetComponent<KMBomb>().Faces.Sum(f => f.Anchors.Count) > mission.ModuleCount);
			if (mission.ModuleCount > MaxModules && modCasing != null)
			{
				casing = modCasing.gameObject;
			}
		}
		List<BombComponent> solvable = pool.Where(m => m.IsSolvable).ToList();
		List<BombComponent> needy = pool.Where(m => !m.IsSolvable).ToList();

		Bomb bomb = UnityEngine.Object.Instantiate(casing, parent).GetComponent<Bomb>();
		bomb.Seed = seed;
		bomb.gameObject.AddComponent<FloatingHoldable>().OnTurned += bomb.OnTurned;
		List<Selectable> faces = new List<Selectable>();
		int count = 0;
		foreach (KMBombFace kmFace in bomb.GetComponent<KMBomb>().Faces)
		{
			bomb.Faces.Add(kmFace.gameObject.AddComponent<BombFace>());
			Selectable face = kmFace.gameObject.AddComponent<Selectable>();
			// Rounds half the anchor count up: 6 anchors give 3, 5 give 3 and 0 gives 1.
			face.ChildRowLength = Mathf.Max(1, (kmFace.Anchors.Count + 1) / 2);
			face.Children = new Selectable[kmFace.Anchors.Count];
			// Filling stops once ModuleCount is reached. Anchors left over keep null children.
			for (int i = 0; i < kmFace.Anchors.Count && count < mission.ModuleCount; i++, count++)
			{
				// Only the first module placed can be needy, and only on a bomb of two or more
				// modules. A one-module bomb therefore always gets a solvable module.
				List<BombComponent> from = count == 0 && mission.HasNeedy && needy.Count > 0 && mission.ModuleCount > 1 ? needy : solvable;
				// With an empty pool the face is left short, so the bomb can end up with fewer
				// modules than asked.
				if (from.Count == 0)
				{
					break;
				}
				BombComponent module = UnityEngine.Object.Instantiate(from[random.Next(from.Count)], kmFace.Anchors[i]);
				module.Bomb = bomb;
				face.Children[i] = module.GetComponent<Selectable>() ?? module.gameObject.AddComponent<Selectable>();
				if (module.GetComponent<ModulePuzzle>() != null)
				{
					// Draws from the same seeded generator, so a change to the placement order
					// changes the puzzles.
					module.GetComponent<ModulePuzzle>().Init(random);
				}
				bomb.BombComponents.Add(module);
			}
			face.Init();
			faces.Add(face);
		}
		Selectable selectable = bomb.gameObject.AddComponent<Selectable>();
		selectable.Children = faces.ToArray();
		// All faces sit in a single row.
		selectable.ChildRowLength = faces.Count;
		selectable.Init();

		WidgetManager widgetManager = bomb.gameObject.AddComponent<WidgetManager>();
		widgetManager.WidgetPrefabs = widgets;
		// Spawns five widgets from the shared and mod widget prefabs.
		widgetManager.SpawnWidgets(5);
		return bomb;
	}

	private static GameObject CreateCasingPrefab()
	{
		GameObject go = Layout.Prefab("Bomb");
		go.AddComponent<Bomb>();
		KMBomb kmBomb = go.AddComponent<KMBomb>();
		// Two faces of six anchors make 12 places.
		for (int f = 0; f < 2; f++)
		{
			KMBombFace face = Layout.Child<KMBombFace>(go, "Face" + f);
			for (int i = 0; i < 6; i++)
			{
				face.Anchors.Add(Layout.Child(face.gameObject, "Anchor" + i).transform);
			}
			kmBomb.Faces.Add(face);
		}
		return go;
	}
}
