using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.AutomatedTesting.TestFixtures;
using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Platform;
using Assets.Scripts.Progression;
using Assets.Scripts.Services;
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

	public const string LoadingSceneName = "loadingScene";

	/// <summary>
	/// Opens the interactive manual on its own in place of the title.
	/// </summary>
	public const string StandaloneManualOption = "-standalonemanual";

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
		new GameObject("SteamManager").AddComponent<SteamManager>();
		if (SteamManager.Initialized)
		{
			gameObject.AddComponent<ServicesSteam>();
		}
		else
		{
			gameObject.AddComponent<ServicesLocal>();
		}
		gameObject.AddComponent<SteamWorkshopRequestManager>();
		CreateModManager();
		gameObject.AddComponent<KTInputManager>();
		gameObject.AddComponent<ButtonCalloutManager>();
		gameObject.AddComponent<LoadingOverlay>();
		MenuManager menu = new GameObject("MenuManager").AddComponent<MenuManager>();
		menu.transform.parent = transform;
		Assets.Scripts.Progression.ProgressionManager.Load();
		ModScreenLayouts.Register(menu.ScreenPrefabs);
		UnlockState.AddScreenPrefabs(menu.ScreenPrefabs);
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
		logger.InfoFormat("Game started: {0}", string.Join(" ", CommandLine));
	}

	private void Start()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(LoadingSceneName);
	}

	/// <summary>
	/// Makes each scene's objects: the title (or with -standalonemanual the interactive manual) in the loading scene, the scene manager in the main scene.
	/// </summary>
	protected void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
	{
		LoadingOverlay.Instance.Hide();
		if (scene.name == LoadingSceneName && System.Array.IndexOf(CommandLine, StandaloneManualOption) >= 0)
		{
			Instantiate(ManualLayout.Manual());
		}
		else if (scene.name == LoadingSceneName)
		{
			new GameObject("Title").AddComponent<TitleScreen>();
			RunAutomatedTestsIfAsked();
		}
		else if (scene.name == TitleScreen.MainSceneName)
		{
			new GameObject("SceneManager").AddComponent<SceneManager>();
		}
	}

	/// <summary>
	/// `-automatedtests [Fixture1,Fixture2]` (all fixtures without names) runs the test fixtures, then quits;
	/// `-captureprofilerdata` logs each test's frames, `-disableheadtracking` keeps the VR camera still. Named fixtures
	/// without the verification fixture run on a profile past the Unlock state.
	/// </summary>
	private void RunAutomatedTestsIfAsked()
	{
		int i = System.Array.IndexOf(CommandLine, "-automatedtests");
		if (i >= 0)
		{
			bool named = i + 1 < CommandLine.Length && !CommandLine[i + 1].StartsWith("-");
			List<string> fixtures = named ? CommandLine[i + 1].Split(',').ToList() : new List<string>();
			if (fixtures.Count > 0 && !fixtures.Contains(typeof(VerificationTestFixture).Name))
			{
				// Only the verification fixture begins in the Unlock state of a new profile; the others begin past it.
				ProgressionManager progression = ProgressionManager.Instance;
				progression.WatchedOverview = progression.Verified = progression.TutorialDone = true;
			}
			TestManager.RunAutomatedTests(fixtures, CommandLine.Contains("-captureprofilerdata"), CommandLine.Contains("-disableheadtracking"));
		}
	}

	/// <summary>
	/// The mod manager, with the setup room's four holdables as its default prefabs.
	/// </summary>
	private void CreateModManager()
	{
		GameObject go = new GameObject("ModManager");
		ModDefaultPrefabs prefabs = go.AddComponent<ModDefaultPrefabs>();
		prefabs.FreeplayDevicePrefab = SetupRoomLayout.Holdable("FreeplayDevice");
		FreeplayDevice.AddLayout(prefabs.FreeplayDevicePrefab);
		prefabs.BombBinderPrefab = SetupRoomLayout.Holdable("BombBinder");
		BombBinder.AddLayout(prefabs.BombBinderPrefab);
		prefabs.DossierPrefab = SetupRoomLayout.Holdable("Dossier");
		prefabs.ModManagerHoldablePrefab = SetupRoomLayout.Holdable("ModManagerHoldable");
		prefabs.ModManagerHoldablePrefab.AddComponent<ModManagerHoldable>();
		go.AddComponent<ModManager>().ModDefaultPrefabs = prefabs;
	}
}
