using Assets.Scripts.Progression;
using UnityEngine;

/// <summary>
/// A mission's entry in the binder's table of contents: selected while unlocked, it opens the mission's page.
/// </summary>
public class MissionTableOfContentsMissionEntry : MonoBehaviour
{
	public Selectable Selectable;

	public string MissionID;

	public bool IsUnlocked { get; protected set; }

	private void Awake()
	{
		IsUnlocked = ProgressionManager.Instance.IsMissionUnlocked(MissionID);
		Selectable.OnInteract = () =>
		{
			if (IsUnlocked)
			{
				GetComponentInParent<BombBinder>().ShowMission(MissionID);
			}
			return false;
		};
	}
}
