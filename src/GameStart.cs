using Assets.Scripts.Platform;
using log4net.Config;
using log4net.Repository;
using UnityEngine;

/// <summary>
/// Where the game begins: sets up logging and creates the game's lasting parts, kept across scenes.
/// </summary>
public class GameStart : MonoBehaviour
{
	/// <summary>
	/// The command line the game was started with.
	/// </summary>
	public string[] CommandLine = new string[0];

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(GameStart));

	private void Awake()
	{
		ILoggerRepository repository = log4net.LogManager.GetRepository(typeof(GameStart).Assembly);
		if (!repository.Configured)
		{
			BasicConfigurator.Configure(repository, new DebugAppender());
		}
		DontDestroyOnLoad(gameObject);
		gameObject.AddComponent<PCPlatformUtil>();
		logger.InfoFormat("Game started: {0}", string.Join(" ", CommandLine));
	}
}
