using UnityEngine;

/// <summary>
/// The holdable of a mod's KMHoldable object.
/// </summary>
public class ModHoldable : MonoBehaviour
{
}
