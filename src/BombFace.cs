using UnityEngine;

/// <summary>
/// A side of the bomb: its Selectable's children are the components placed on it, in a grid.
/// </summary>
public class BombFace : MonoBehaviour
{
}
