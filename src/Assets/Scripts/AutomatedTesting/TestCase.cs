using System.Reflection;

namespace Assets.Scripts.AutomatedTesting
{
	/// <summary>
	/// A fixture's method to run as a test, with the argument it is given.
	/// </summary>
	public class TestCase
	{
		public MethodInfo MethodInfo;
		public object Arg;
	}
}
