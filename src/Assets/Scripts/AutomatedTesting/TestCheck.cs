/*
 * Checks the current game record after a round and logs an error when the result or the strike
 * count differs. Neither check throws, so the calling test keeps running after a mismatch.
 */
using Assets.Scripts.Records;
using System;
using System.Linq;

namespace Assets.Scripts.AutomatedTesting
{
	public class TestCheck
	{
		protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TestCheck));

		public static void RoundResult(GameResultEnum expectedResult)
		{
			GameRecord record = RecordManager.Instance.GetCurrentRecord();
			if (record.Result != expectedResult)
			{
				logger.ErrorFormat("RoundResult check failed. Expected: {0} Actual: {1}", expectedResult, record.Result);
			}
		}

		public static void NumStrikes(int expectedNumStrikes)
		{
			GameRecord record = RecordManager.Instance.GetCurrentRecord();
			// Only non-null strike entries count, so a record holding [strike, null] gives 1.
			int numStrikes = record.Strikes.Count(x => x != null);
			if (numStrikes != expectedNumStrikes)
			{
				logger.ErrorFormat("NumStrikes check failed. Expected: {0} Actual: {1}", expectedNumStrikes, numStrikes);
			}
		}
	}
}
