/// <summary>
/// A round with a bomb.
/// </summary>
public class GameplayState : SceneState
{
	/// <summary>
	/// The seed the next bomb is made from; -1 for a random one.
	/// </summary>
	public static int BombSeedToUse { get; set; } = -1;

	public override void EnterState()
	{
	}

	public override void ExitState()
	{
	}
}
