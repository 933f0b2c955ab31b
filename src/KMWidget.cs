/*
 * An empty component whose presence on an object is all it carries.
 */
using UnityEngine;

public class KMWidget : MonoBehaviour
{
}
