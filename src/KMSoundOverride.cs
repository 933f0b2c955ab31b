/*
 * Names two sound effects, Strike and BombExplode, and holds no data.
 */
using UnityEngine;

public class KMSoundOverride : MonoBehaviour
{
	public enum SoundEffect
	{
		Strike,
		BombExplode
	}
}
