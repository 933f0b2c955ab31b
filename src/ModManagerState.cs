/// <summary>
/// The mod manager's screens, entered from the setup room.
/// </summary>
public class ModManagerState : SceneState
{
	/// <summary>
	/// Opens the first screen: the warning, skipped when mods are already enabled.
	/// </summary>
	public override void EnterState()
	{
		Assets.Scripts.Mods.Screens.ModManagerScreenManager.Instance.OpenInitialScreen(ModManager.Instance.AreModsEnabled());
	}

	/// <summary>
	/// Takes every screen away.
	/// </summary>
	public override void ExitState()
	{
		KTInputManager.Instance.RootSelectable = null;
		while (MenuManager.Instance.CurrentScreen != null)
		{
			MenuManager.Instance.CurrentScreen.LeaveScreen(null, true);
		}
	}

	/// <summary>
	/// Back to the setup room once the mods are loaded.
	/// </summary>
	public void ReturnToSetupState()
	{
		SceneManager.Instance.EnterSetupState();
	}

	/// <summary>
	/// Back to the setup room without loading mods.
	/// </summary>
	public void ExitToSetupState()
	{
		SceneManager.Instance.EnterSetupState();
	}
}
