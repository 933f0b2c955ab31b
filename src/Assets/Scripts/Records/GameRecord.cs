namespace Assets.Scripts.Records
{
	/// <summary>
	/// A round's outcome; Strikes has a place for each strike allowed, null for each not made.
	/// </summary>
	public class GameRecord
	{
		public GameResultEnum Result;
		public StrikeSource[] Strikes;
	}
}
