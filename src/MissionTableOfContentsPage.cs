using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A page of the binder's table of contents: its mission entries between Previous and Next.
/// </summary>
public class MissionTableOfContentsPage : MonoBehaviour
{
	public MonoBehaviour PreviousButton;
	public MonoBehaviour NextButton;
	public List<MissionTableOfContentsMissionEntry> Entries = new List<MissionTableOfContentsMissionEntry>();
}
