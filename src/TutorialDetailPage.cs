using UnityEngine;

/// <summary>
/// The binder's page of a tutorial. Declared here.
/// </summary>
public class TutorialDetailPage : MonoBehaviour
{
	public Selectable StartButton;
}
