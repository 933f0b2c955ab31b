/*
 * Holds a bomb's faces as a list, empty until some are added.
 */
using System.Collections.Generic;
using UnityEngine;

public class KMBomb : MonoBehaviour
{
	public List<KMBombFace> Faces = new List<KMBombFace>();
}
