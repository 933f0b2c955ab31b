using UnityEngine;

/// <summary>
/// The overview screen's flat layout.
/// </summary>
public class LearnMoreScreenNonVR : MonoBehaviour
{
}
