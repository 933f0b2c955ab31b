using UnityEngine;

/// <summary>
/// The engine's part: puts the game's start on an object, passes the command line through, and runs frames until
/// the game quits.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Player.SetCommandLine(args);
		GameObject start = new GameObject("GameStart");
		start.SetActive(false);
		start.AddComponent<GameStart>().CommandLine = args;
		start.SetActive(true);
		Player.RunUntilQuit(int.MaxValue);
		return 0;
	}
}
