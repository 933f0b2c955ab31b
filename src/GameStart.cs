using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Platform;
using Assets.Scripts.Services.Steam;
using Assets.Scripts.Settings;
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
		new PlayerSettingsManager();
		new ModSettingsManager();
		gameObject.AddComponent<ServicesSteam>();
		new GameObject("SteamManager").AddComponent<SteamManager>();
		gameObject.AddComponent<SteamWorkshopRequestManager>();
		CreateModManager();
		gameObject.AddComponent<KTInputManager>();
		gameObject.AddComponent<ButtonCalloutManager>();
		SceneManager sceneManager = gameObject.AddComponent<SceneManager>();
		if (AbstractPlatformUtil.Instance.IsVRMode())
		{
			sceneManager.PlayerController = VRRigLayout.Build(UnityEngine.VR.VRSettings.loadedDeviceName);
			DontDestroyOnLoad(sceneManager.PlayerController);
		}
		logger.InfoFormat("Game started: {0}", string.Join(" ", CommandLine));
	}

	/// <summary>
	/// The mod manager, with the setup room's four holdables as its default prefabs (plain layouts for now).
	/// </summary>
	private void CreateModManager()
	{
		GameObject go = new GameObject("ModManager");
		ModDefaultPrefabs prefabs = go.AddComponent<ModDefaultPrefabs>();
		prefabs.FreeplayDevicePrefab = Layout.Prefab("FreeplayDevice");
		prefabs.BombBinderPrefab = Layout.Prefab("BombBinder");
		prefabs.DossierPrefab = Layout.Prefab("Dossier");
		prefabs.ModManagerHoldablePrefab = Layout.Prefab("ModManagerHoldable");
		go.AddComponent<ModManager>().ModDefaultPrefabs = prefabs;
	}
}
