using UnityEngine;

/// <summary>
/// The controls tutorial's wire module. Declared here.
/// </summary>
public class TutorialWireSetComponent : MonoBehaviour
{
	public System.Collections.Generic.List<Component> wires = new System.Collections.Generic.List<Component>();
}
