/*
 * Gives a KMSetupRoom holdable spawn point its cell in the selection grid.
 */
using UnityEngine;

public class KMHoldableSpawnPoint : MonoBehaviour
{
	public int SelectableIndexX;
	public int SelectableIndexY;
}
