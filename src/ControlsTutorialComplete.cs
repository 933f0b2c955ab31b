using UnityEngine;

/// <summary>
/// The screen after the controls tutorial. Declared here.
/// </summary>
public class ControlsTutorialComplete : MonoBehaviour
{
}
