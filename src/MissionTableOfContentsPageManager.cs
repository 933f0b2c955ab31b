using UnityEngine;

/// <summary>
/// Turns the pages of the binder's table of contents. Declared here: no pages yet.
/// </summary>
public class MissionTableOfContentsPageManager : MonoBehaviour
{
	public MissionTableOfContentsPage CurrentToCPage { get; protected set; }

	public bool FindMissionInBinder(string missionID, out int tocIndex, out int pageIndex, out MissionTableOfContentsMissionEntry missionEntry)
	{
		tocIndex = pageIndex = -1;
		missionEntry = null;
		return false;
	}

	public int GetCurrentPage()
	{
		return 0;
	}
}
