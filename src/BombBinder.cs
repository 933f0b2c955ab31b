using System.Collections.Generic;
using Assets.Scripts.Missions;
using UnityEngine;

/// <summary>
/// The bomb binder holdable: the pages of the missions' table of contents, a mission's page and a tutorial's page.
/// Its grid is the shown page's cells, each page being their parent.
/// </summary>
public class BombBinder : MonoBehaviour
{
	public const int EntriesPerPage = 3;

	public MissionTableOfContentsPageManager MissionTableOfContentsPageManager;
	public TutorialDetailPage TutorialDetailPage;
	public MissionDetailPage MissionDetailPage;

	/// <summary>
	/// Shows the page's cells, selecting the given one.
	/// </summary>
	public void ShowPage(Selectable page, Selectable cell)
	{
		GetComponent<Selectable>().Children = page.Children;
		KTInputManager.Instance.Select(cell);
	}

	public void ShowMission(string missionID)
	{
		if (MissionManager.Instance.GetMission(missionID).IsTutorial)
		{
			TutorialDetailPage.MissionID = missionID;
			ShowPage(TutorialDetailPage.GetComponent<Selectable>(), TutorialDetailPage.StartButton);
		}
		else
		{
			MissionDetailPage.MissionID = missionID;
			ShowPage(MissionDetailPage.GetComponent<Selectable>(), MissionDetailPage.StartButton);
		}
	}

	/// <summary>
	/// Gives the holdable's layout the binder: table of contents pages of EntriesPerPage entries in one column between
	/// Previous and Next, and the two detail pages with their Start buttons.
	/// </summary>
	public static void AddLayout(GameObject holdable)
	{
		BombBinder binder = holdable.AddComponent<BombBinder>();
		Selectable root = holdable.GetComponent<Selectable>();
		MissionTableOfContentsPageManager manager = binder.MissionTableOfContentsPageManager = holdable.AddComponent<MissionTableOfContentsPageManager>();
		List<string> ids = new List<string>();
		MissionManager.Instance.MissionDB.TableOfContents.Sections.ForEach(section => ids.AddRange(section.MissionIDs));
		for (int first = 0; first < ids.Count; first += EntriesPerPage)
		{
			MissionTableOfContentsPage page = Layout.Child<MissionTableOfContentsPage>(holdable, "ToCPage" + manager.Pages.Count);
			List<Selectable> cells = new List<Selectable> { Layout.Child<Selectable>(page.gameObject, "Previous") };
			page.PreviousButton = cells[0];
			foreach (string id in ids.GetRange(first, Mathf.Min(EntriesPerPage, ids.Count - first)))
			{
				MissionTableOfContentsMissionEntry entry = Layout.Child<MissionTableOfContentsMissionEntry>(page.gameObject, id);
				entry.MissionID = id;
				entry.Selectable = entry.gameObject.AddComponent<Selectable>();
				page.Entries.Add(entry);
				cells.Add(entry.Selectable);
			}
			page.NextButton = Layout.Child<Selectable>(page.gameObject, "Next");
			cells.Add((Selectable)page.NextButton);
			Page(page.gameObject, root, cells.ToArray());
			manager.Pages.Add(page);
		}
		binder.MissionDetailPage = Layout.Child<MissionDetailPage>(holdable, "MissionDetailPage");
		binder.MissionDetailPage.StartButton = Layout.Child<Selectable>(binder.MissionDetailPage.gameObject, "Start");
		Page(binder.MissionDetailPage.gameObject, root, binder.MissionDetailPage.StartButton);
		binder.TutorialDetailPage = Layout.Child<TutorialDetailPage>(holdable, "TutorialDetailPage");
		binder.TutorialDetailPage.StartButton = Layout.Child<Selectable>(binder.TutorialDetailPage.gameObject, "Start");
		Page(binder.TutorialDetailPage.gameObject, root, binder.TutorialDetailPage.StartButton);
		root.Children = manager.Pages[0].GetComponent<Selectable>().Children;
	}

	protected static void Page(GameObject go, Selectable root, params Selectable[] cells)
	{
		Selectable page = go.AddComponent<Selectable>();
		page.Children = cells;
		page.Init();
		page.Parent = root;
	}
}
