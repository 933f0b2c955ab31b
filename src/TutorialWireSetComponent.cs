using UnityEngine;

/// <summary>
/// The controls tutorial's wire module.
/// </summary>
public class TutorialWireSetComponent : MonoBehaviour
{
	public System.Collections.Generic.List<Component> wires = new System.Collections.Generic.List<Component>();
}
