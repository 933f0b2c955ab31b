using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the main scene: moves the game between its states, Transitioning while a state changes.
/// </summary>
public class SceneManager : MonoBehaviour
{
	public enum State
	{
		Setup,
		Gameplay,
		PostGame,
		Unlock,
		Transitioning,
		ModManager
	}

	public static SceneManager Instance { get; private set; }

	/// <summary>
	/// The player's camera and hands (the VR rig in VR mode).
	/// </summary>
	public GameObject PlayerController;

	public State CurrentState { get; protected set; }

	public SetupState SetupState { get; protected set; }
	public GameplayState GameplayState { get; protected set; }
	public PostGameState PostGameState { get; protected set; }
	public ModManagerState ModManagerState { get; protected set; }
	public UnlockState UnlockState { get; protected set; }

	protected SceneState currentSceneState;

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SceneManager));

	protected void Awake()
	{
		Instance = this;
		CurrentState = State.Transitioning;
		SetupState = new SetupState();
		GameplayState = new GameplayState();
		PostGameState = new PostGameState();
		ModManagerState = new ModManagerState();
		UnlockState = new UnlockState();
		if (Assets.Scripts.Platform.AbstractPlatformUtil.Instance.IsVRMode())
		{
			PlayerController = VRRigLayout.Build(UnityEngine.VR.VRSettings.loadedDeviceName);
		}
	}

	/// <summary>
	/// A profile that has not yet watched the overview, verified and done the tutorial goes through the Unlock state first.
	/// </summary>
	private void Start()
	{
		if (Assets.Scripts.Progression.ProgressionManager.Instance.IsUnlockDone())
		{
			EnterSetupState();
		}
		else
		{
			EnterUnlockState(null);
		}
	}

	public void EnterSetupState()
	{
		EnterState(State.Setup, SetupState);
	}

	public void EnterGameplayState(Assets.Scripts.Missions.Mission mission)
	{
		GameplayState.Mission = mission;
		EnterState(State.Gameplay, GameplayState);
	}

	/// <summary>
	/// The binder's tutorial alone, or with null what a new profile has still to go through.
	/// </summary>
	public void EnterUnlockState(string tutorialMissionID)
	{
		UnlockState.SetTutorial(tutorialMissionID);
		EnterState(State.Unlock, UnlockState);
	}

	public void EnterPostGameState()
	{
		EnterState(State.PostGame, PostGameState);
	}

	public void EnterModManagerState()
	{
		EnterState(State.ModManager, ModManagerState);
	}

	protected void EnterState(State state, SceneState sceneState)
	{
		StartCoroutine(ChangeState(state, sceneState));
	}

	/// <summary>
	/// Leaves the current state behind the loading overlay, then enters the next.
	/// </summary>
	protected IEnumerator ChangeState(State state, SceneState sceneState)
	{
		logger.InfoFormat("Changing state from {0} to {1}", CurrentState, state);
		CurrentState = State.Transitioning;
		LoadingOverlay.Instance.Show();
		if (currentSceneState != null)
		{
			currentSceneState.ExitState();
		}
		yield return new WaitForSeconds(0.5f);
		currentSceneState = sceneState;
		sceneState.EnterState();
		CurrentState = state;
		LoadingOverlay.Instance.Hide();
	}
}
