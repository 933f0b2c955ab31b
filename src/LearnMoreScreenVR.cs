using UnityEngine;

/// <summary>
/// The overview screen's VR layout.
/// </summary>
public class LearnMoreScreenVR : MonoBehaviour
{
}
