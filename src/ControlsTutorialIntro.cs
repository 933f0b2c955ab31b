using UnityEngine;

/// <summary>
/// The screen before the controls tutorial. Declared here.
/// </summary>
public class ControlsTutorialIntro : MonoBehaviour
{
}
