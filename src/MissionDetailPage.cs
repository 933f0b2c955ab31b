using UnityEngine;

/// <summary>
/// The binder's page of a mission. Declared here.
/// </summary>
public class MissionDetailPage : MonoBehaviour
{
	public Selectable StartButton;
}
