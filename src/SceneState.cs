/// <summary>
/// One of the states the scene manager moves between.
/// </summary>
public abstract class SceneState
{
	public abstract void EnterState();

	public abstract void ExitState();
}
