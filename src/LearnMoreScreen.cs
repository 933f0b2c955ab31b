using UnityEngine;

/// <summary>
/// The screen that offers the game overview. Declared here.
/// </summary>
public class LearnMoreScreen : MonoBehaviour
{
}
