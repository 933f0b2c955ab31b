using System;

namespace Assets.Scripts.AutomatedTesting
{
	/// <summary>
	/// Marks a test fixture's method run before each of its test cases.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class Setup : Attribute
	{
	}
}
