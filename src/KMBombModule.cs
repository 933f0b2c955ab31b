/*
 * Carries a single string, ModuleType, on a module's game object.
 */
using UnityEngine;

public class KMBombModule : MonoBehaviour
{
	public string ModuleType;
}
