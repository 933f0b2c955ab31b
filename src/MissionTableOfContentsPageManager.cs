using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the pages of the binder's table of contents with each page's Previous and Next.
/// </summary>
public class MissionTableOfContentsPageManager : MonoBehaviour
{
	public List<MissionTableOfContentsPage> Pages = new List<MissionTableOfContentsPage>();

	public MissionTableOfContentsPage CurrentToCPage { get; protected set; }

	private void Awake()
	{
		CurrentToCPage = Pages[0];
		foreach (MissionTableOfContentsPage page in Pages)
		{
			page.PreviousButton.GetComponent<Selectable>().OnInteract = () => TurnTo(GetCurrentPage() - 1, true);
			page.NextButton.GetComponent<Selectable>().OnInteract = () => TurnTo(GetCurrentPage() + 1, false);
		}
	}

	protected bool TurnTo(int pageIndex, bool previous)
	{
		CurrentToCPage = Pages[Mathf.Clamp(pageIndex, 0, Pages.Count - 1)];
		MonoBehaviour button = previous ? CurrentToCPage.PreviousButton : CurrentToCPage.NextButton;
		GetComponent<BombBinder>().ShowPage(CurrentToCPage.GetComponent<Selectable>(), button.GetComponent<Selectable>());
		return false;
	}

	/// <summary>
	/// Where the mission is: its place in the table of contents, its page and its entry.
	/// </summary>
	public bool FindMissionInBinder(string missionID, out int tocIndex, out int pageIndex, out MissionTableOfContentsMissionEntry missionEntry)
	{
		tocIndex = 0;
		for (pageIndex = 0; pageIndex < Pages.Count; pageIndex++)
		{
			foreach (MissionTableOfContentsMissionEntry entry in Pages[pageIndex].Entries)
			{
				if (entry.MissionID == missionID)
				{
					missionEntry = entry;
					return true;
				}
				tocIndex++;
			}
		}
		tocIndex = pageIndex = -1;
		missionEntry = null;
		return false;
	}

	public int GetCurrentPage()
	{
		return Pages.IndexOf(CurrentToCPage);
	}
}
