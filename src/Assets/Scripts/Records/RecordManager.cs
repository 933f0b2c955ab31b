namespace Assets.Scripts.Records
{
	/// <summary>
	/// Keeps the record of the current (or last) round. This source keeps no best records.
	/// </summary>
	public class RecordManager
	{
		public static RecordManager Instance { get; } = new RecordManager();

		public bool DisableBestRecords { get; set; }

		protected GameRecord currentRecord;

		public GameRecord StartRecord(int strikesAllowed)
		{
			currentRecord = new GameRecord { Strikes = new StrikeSource[strikesAllowed] };
			return currentRecord;
		}

		public GameRecord GetCurrentRecord()
		{
			return currentRecord;
		}
	}
}
