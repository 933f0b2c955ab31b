using UnityEngine;

/// <summary>
/// A page of the binder's table of contents. Declared here.
/// </summary>
public class MissionTableOfContentsPage : MonoBehaviour
{
	public MonoBehaviour PreviousButton;
	public MonoBehaviour NextButton;
}
