namespace Assets.Scripts.Progression
{
	/// <summary>
	/// The player's progress. Declared here; nothing is kept yet.
	/// </summary>
	public class ProgressionManager
	{
		public static ProgressionManager Instance { get; } = new ProgressionManager();

		public bool HasWatchedGameOverview()
		{
			return false;
		}
	}
}
