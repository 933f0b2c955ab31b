/*
 * Bomb component that carries a single scene object reference, WidgetArea.
 */
using UnityEngine;
using KMHelper;

public class WidgetComponent : BombComponent
{
	public GameObject WidgetArea;
}
