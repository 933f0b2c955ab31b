using Assets.Scripts.Missions;
using UnityEngine;

/// <summary>
/// The binder's page of a mission: Start plays it.
/// </summary>
public class MissionDetailPage : MonoBehaviour
{
	public Selectable StartButton;

	public string MissionID;

	private void Awake()
	{
		StartButton.OnInteract = () =>
		{
			SceneManager.Instance.EnterGameplayState(MissionManager.Instance.GetMission(MissionID));
			return false;
		};
	}
}
