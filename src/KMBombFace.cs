/*
 * Holds one bomb face's anchor transforms as a list, empty by default.
 */
using System.Collections.Generic;
using UnityEngine;

public class KMBombFace : MonoBehaviour
{
	public List<Transform> Anchors = new List<Transform>();
}
