using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting
{
	/// <summary>
	/// Collects the lines logged from its making until it is disposed.
	/// </summary>
	public class LogChecker : IDisposable
	{
		public List<string> Messages { get; protected set; }

		public LogChecker()
		{
			Messages = new List<string>();
			Application.logMessageReceived += OnLog;
		}

		protected void OnLog(string condition, string stackTrace, LogType type)
		{
			Messages.Add(string.Format("[{0}] {1}", type, condition));
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
		}
	}
}
