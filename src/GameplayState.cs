using System.Collections.Generic;
using Assets.Scripts.Missions;
using UnityEngine;

/// <summary>
/// A round with a bomb, in the game's gameplay room or a mod's (with the mods' gameplay holdables) when mods are
/// enabled and offer one; the bomb and the holdables are the room's selection grid.
/// </summary>
public class GameplayState : SceneState
{
	/// <summary>
	/// The seed the next bomb is made from; -1 for a random one.
	/// </summary>
	public static int BombSeedToUse { get; set; } = -1;

	public Mission Mission { get; set; }

	public GameplayRoom Room { get; protected set; }

	public Bomb Bomb { get; protected set; }

	public override void EnterState()
	{
		bool mods = ModManager.Instance.AreModsEnabled();
		GameplayRoom modRoom = mods ? ModManager.Instance.GetGameplayRooms().Find(room => room != null) : null;
		Room = modRoom != null ? Object.Instantiate(modRoom) : new GameObject("GameplayRoom").AddComponent<GameplayRoom>();
		int seed = BombSeedToUse == -1 ? Random.Range(0, int.MaxValue) : BombSeedToUse;
		Bomb = BombGenerator.CreateBomb(Mission, seed, Room.BombSpawnPosition != null ? Room.BombSpawnPosition : Room.transform);
		List<Selectable> cells = new List<Selectable> { Bomb.GetComponent<Selectable>() };
		if (mods)
		{
			foreach (ModHoldable holdable in ModManager.Instance.GetGameplayRoomHoldables())
			{
				GameObject go = Object.Instantiate(holdable, Room.transform).gameObject;
				if (go.GetComponent<FloatingHoldable>() == null)
				{
					go.AddComponent<FloatingHoldable>();
				}
				cells.Add(go.GetComponent<Selectable>() ?? go.AddComponent<Selectable>());
			}
		}
		Selectable root = Room.gameObject.AddComponent<Selectable>();
		root.Children = cells.ToArray();
		root.ChildRowLength = cells.Count;
		root.Init();
		KTInputManager.Instance.RootSelectable = root;
		KTInputManager.Instance.SelectRootDefault();
		Bomb.StartRound(Mission.TimeLimit, Mission.NumStrikes);
	}

	public override void ExitState()
	{
		KTInputManager.Instance.RootSelectable = null;
		Object.Destroy(Room.gameObject);
	}
}
