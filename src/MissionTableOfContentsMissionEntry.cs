using UnityEngine;

/// <summary>
/// A mission's entry in the binder's table of contents. Declared here.
/// </summary>
public class MissionTableOfContentsMissionEntry : MonoBehaviour
{
	public Selectable Selectable;

	public bool IsUnlocked { get; protected set; }
}
