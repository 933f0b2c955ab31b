using log4net.Appender;
using log4net.Core;
using UnityEngine;

/// <summary>
/// Writes the game's log4net messages through the engine's Debug, so that errors reach its log listeners.
/// </summary>
public class DebugAppender : AppenderSkeleton
{
	protected override void Append(LoggingEvent loggingEvent)
	{
		string message = loggingEvent.LoggerName + ": " + loggingEvent.RenderedMessage;
		if (loggingEvent.Level >= Level.Error)
		{
			Debug.LogError(message);
		}
		else if (loggingEvent.Level >= Level.Warn)
		{
			Debug.LogWarning(message);
		}
		else
		{
			Debug.Log(message);
		}
	}
}
