// Stand-in for the Steamworks helper component: starts the Steam API, runs its callbacks each frame
// and shuts it down; kept across scenes.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	private static SteamManager instance;

	private bool initialized;

	public static bool Initialized
	{
		get { return instance != null && instance.initialized; }
	}

	private void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		initialized = SteamAPI.Init();
		Debug.Log(initialized ? "[Steamworks] Steam is running." : "[Steamworks] SteamAPI.Init() failed: Steam is not running.");
	}

	private void Update()
	{
		if (initialized)
		{
			SteamAPI.RunCallbacks();
		}
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
			if (initialized)
			{
				SteamAPI.Shutdown();
			}
		}
	}
}
