using UnityEngine;

/// <summary>
/// The controls tutorial: two bombs and a step at a time. Declared here.
/// </summary>
public class ControlsTutorialScreen : MonoBehaviour
{
	public enum State
	{
		SelectBomb,
		CutWire,
		SelectNewBombA,
		SelectNewBombB,
		PressButton,
		Rotate,
		DeselectAndFinish
	}

	public GameObject Bomb1;
	public GameObject Bomb2;

	public State CurrentState { get; protected set; }
}
