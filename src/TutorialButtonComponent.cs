using UnityEngine;

/// <summary>
/// The controls tutorial's button module. Declared here.
/// </summary>
public class TutorialButtonComponent : MonoBehaviour
{
	public Component button;
}
