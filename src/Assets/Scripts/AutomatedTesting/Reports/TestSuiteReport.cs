using System.Collections.Generic;

namespace Assets.Scripts.AutomatedTesting.Reports
{
	/// <summary>
	/// The reports of a run's test cases.
	/// </summary>
	public class TestSuiteReport
	{
		public string Name;
		public List<TestReport> TestReports = new List<TestReport>();
	}
}
