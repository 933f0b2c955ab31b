using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using UnityEngine;

/// <summary>
/// After a round: the results screen, whose first cell continues to the setup room. The round's record stays with
/// the record manager; a defused mission (not freeplay) is completed.
/// </summary>
public class PostGameState : SceneState
{
	protected GameObject screen;

	public override void EnterState()
	{
		string missionID = SceneManager.Instance.GameplayState.Mission.ID;
		if (RecordManager.Instance.GetCurrentRecord().Result == GameResultEnum.Defused && missionID != FreeplayMissionGenerator.FREEPLAY_MISSION_ID)
		{
			ProgressionManager.Instance.CompleteMission(missionID);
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
