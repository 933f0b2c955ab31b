using UnityEngine;

// The overlay drawn on the desktop mirror of the headset view; nothing is drawn here.
public class MirroredDisplayOverlay : MonoBehaviour
{
}
