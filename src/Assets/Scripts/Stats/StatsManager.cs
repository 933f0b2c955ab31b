namespace Assets.Scripts.Stats
{
	/// <summary>
	/// The player's stats; this source keeps none, so only the switch is here.
	/// </summary>
	public class StatsManager
	{
		public static StatsManager Instance { get; } = new StatsManager();

		public bool DisableStatChanges { get; set; }
	}
}
