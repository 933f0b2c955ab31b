using UnityEngine;

/// <summary>
/// The setup room: the game's own, or a mod's when mods are enabled and one offers it.
/// </summary>
public class SetupState : SceneState
{
	public SetupRoom Room { get; protected set; }

	public override void EnterState()
	{
		SetupRoom modRoom = ModManager.Instance.AreModsEnabled() ? ModManager.Instance.GetSetupRooms().Find(room => room != null) : null;
		Room = Object.Instantiate(modRoom != null ? modRoom : SetupRoomLayout.Create());
		Room.SpawnHoldables();
	}

	public override void ExitState()
	{
		KTInputManager.Instance.RootSelectable = null;
		Object.Destroy(Room.gameObject);
	}
}
