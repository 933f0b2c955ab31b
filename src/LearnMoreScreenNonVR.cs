using UnityEngine;

/// <summary>
/// The overview screen's flat layout. Declared here.
/// </summary>
public class LearnMoreScreenNonVR : MonoBehaviour
{
}
