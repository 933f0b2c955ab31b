/*
 * Tags a port object with the type that the port widget records when it shows that port.
 */
using UnityEngine;

public class Port : MonoBehaviour
{
	public PortWidget.PortType PortType;
}
