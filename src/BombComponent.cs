using UnityEngine;

/// <summary>
/// A part of the bomb that takes a place on one of its faces: a module, or the area that holds widgets.
/// </summary>
public class BombComponent : MonoBehaviour
{
}
