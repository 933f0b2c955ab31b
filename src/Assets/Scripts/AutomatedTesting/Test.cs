using System;

namespace Assets.Scripts.AutomatedTesting
{
	/// <summary>
	/// Marks a test fixture's method as a test case.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class Test : Attribute
	{
	}
}
