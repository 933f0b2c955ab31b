/// <summary>
/// The mod manager's screens, entered from the setup room.
/// </summary>
public class ModManagerState : SceneState
{
	public override void EnterState()
	{
	}

	public override void ExitState()
	{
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
