namespace Assets.Scripts.Services
{
	/// <summary>
	/// Between the game and the platform's leaderboards; this source has none, so only the switch is here.
	/// </summary>
	public class LeaderboardMediator
	{
		public bool DisableLeaderboardRequests { get; set; }
	}
}
