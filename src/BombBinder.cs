using UnityEngine;

/// <summary>
/// The bomb binder holdable: the missions' table of contents and their pages. Declared here.
/// </summary>
public class BombBinder : MonoBehaviour
{
	public MissionTableOfContentsPageManager MissionTableOfContentsPageManager;
	public TutorialDetailPage TutorialDetailPage;
	public MissionDetailPage MissionDetailPage;
}
