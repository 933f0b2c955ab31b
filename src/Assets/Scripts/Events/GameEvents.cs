/*
 * A static Action<bool> hook, which is null until a handler is assigned.
 */
using System;

namespace Events
{
	public class GameEvents
	{
		public static Action<bool> OnModsEnabled;
	}
}
