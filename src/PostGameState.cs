using UnityEngine;

/// <summary>
/// After a round: the results screen, whose first cell continues to the setup room. The round's record stays with
/// the record manager.
/// </summary>
public class PostGameState : SceneState
{
	protected GameObject screen;

	public override void EnterState()
	{
		if (Assets.Scripts.Records.RecordManager.Instance.GetCurrentRecord().Result == Assets.Scripts.Records.GameResultEnum.Defused)
		{
			Assets.Scripts.Progression.ProgressionManager.Instance.CompleteMission(SceneManager.Instance.GameplayState.Mission.ID);
		}
		screen = new GameObject("ResultsScreen");
		Selectable root = screen.AddComponent<Selectable>();
		Selectable continueButton = Layout.Child<Selectable>(screen, "Continue");
		continueButton.OnInteract = () =>
		{
			SceneManager.Instance.EnterSetupState();
			return false;
		};
		root.Children = new[] { continueButton };
		root.Init();
		KTInputManager.Instance.RootSelectable = root;
		KTInputManager.Instance.SelectRootDefault();
	}

	public override void ExitState()
	{
		KTInputManager.Instance.RootSelectable = null;
		Object.Destroy(screen);
	}
}
