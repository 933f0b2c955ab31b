using UnityEngine;

/// <summary>
/// The binder's page of a tutorial: Start shows it alone in the Unlock state, then returns to setup.
/// </summary>
public class TutorialDetailPage : MonoBehaviour
{
	public Selectable StartButton;

	public string MissionID;

	private void Awake()
	{
		StartButton.OnInteract = () =>
		{
			SceneManager.Instance.EnterUnlockState(MissionID);
			return false;
		};
	}
}
