using UnityEngine;

/// <summary>
/// The controls tutorial's button module.
/// </summary>
public class TutorialButtonComponent : MonoBehaviour
{
	public Component button;
}
