/*
 * Builds one XML tree from a suite report and saves it to the path. The suite element's counts and
 * total time are computed from the test reports, and then each report becomes a testcase child.
 */
using System.Linq;
using System.Xml.Linq;

namespace Assets.Scripts.AutomatedTesting.Reports
{
	/// <summary>
	/// Writes a suite report as JUnit-style XML: a testsuite of testcases, each with its time, its failure or error
	/// and its logs.
	/// </summary>
	public class TestReportXMLWriter
	{
		public static void WriteXML(string path, TestSuiteReport report)
		{
			// Only Failure results count as failures and only Error results as errors. time is the
			// sum of the durations, so 1.5 and 2 give 3.5.
			XElement suite = new XElement("testsuite",
				new XAttribute("name", report.Name),
				new XAttribute("tests", report.TestReports.Count),
				new XAttribute("failures", report.TestReports.Count(r => r.Result == TestReport.ResultEnum.Failure)),
				new XAttribute("errors", report.TestReports.Count(r => r.Result == TestReport.ResultEnum.Error)),
				new XAttribute("time", report.TestReports.Sum(r => r.Duration)));
			foreach (TestReport testReport in report.TestReports)
			{
				// A null ClassName is written as empty, while Name is passed on as it is.
				XElement testCase = new XElement("testcase",
					new XAttribute("classname", testReport.ClassName ?? string.Empty),
					new XAttribute("name", testReport.Name),
					new XAttribute("time", testReport.Duration));
				if (testReport.Result != TestReport.ResultEnum.Passed)
				{
					// A Failure result gets a failure element and an Error result gets an error
					// element. With no ErrorMessage, the message reads "Test did not complete".
					testCase.Add(new XElement(testReport.Result == TestReport.ResultEnum.Failure ? "failure" : "error",
						new XAttribute("message", testReport.ErrorMessage ?? "Test did not complete"),
						new XAttribute("type", testReport.ErrorType ?? string.Empty),
						testReport.SystemErrorLog ?? string.Empty));
				}
				testCase.Add(new XElement("system-out", testReport.SystemOutLog ?? string.Empty));
				testCase.Add(new XElement("system-err", testReport.SystemErrorLog ?? string.Empty));
				suite.Add(testCase);
			}
			new XDocument(suite).Save(path);
		}
	}
}
