using UnityEngine;

/// <summary>
/// The keypad screen where the code is entered. Declared here.
/// </summary>
public class VerificationScreen : MonoBehaviour
{
}
