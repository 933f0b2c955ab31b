namespace Assets.Scripts.AutomatedTesting.Reports
{
	/// <summary>
	/// The outcome of one test case.
	/// </summary>
	public class TestReport
	{
		public enum ResultEnum
		{
			Passed,
			Failure,
			Error
		}

		public string Name;
		public string ClassName;
		public ResultEnum Result;
		public float Duration;
		public string SystemOutLog;
		public string SystemErrorLog;
		public string ErrorMessage;
		public string ErrorType;
	}
}
