using UnityEngine;

public class Selectable : MonoBehaviour
{
	/// <summary>
	/// The child grid, in rows of ChildRowLength.
	/// </summary>
	public Selectable[] Children;

	public int ChildRowLength = 1;
}
