/*
 * Carries a single string, ModuleType, on a needy module's game object.
 */
using UnityEngine;

public class KMNeedyModule : MonoBehaviour
{
	public string ModuleType;
}
