using UnityEngine;

/// <summary>
/// The overview screen's VR layout. Declared here.
/// </summary>
public class LearnMoreScreenVR : MonoBehaviour
{
}
