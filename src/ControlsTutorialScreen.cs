using Assets.Scripts.Progression;
using UnityEngine;

/// <summary>
/// The controls tutorial: two bombs and a step at a time: pick up the first, cut its third wire, pick up the second,
/// press its button, turn it over, put it down.
/// </summary>
public class ControlsTutorialScreen : UnlockScreen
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

	protected override void Awake()
	{
		Selectable bomb1 = Bomb1.GetComponent<Selectable>();
		Selectable bomb2 = Bomb2.GetComponent<Selectable>();
		bomb1.OnInteract = () => Advance(State.SelectBomb, State.CutWire);
		Bomb1.GetComponentInChildren<TutorialWireSetComponent>().wires[2].GetComponent<Selectable>().OnInteract = () => !Advance(State.CutWire, State.SelectNewBombA);
		bomb1.OnSelect = () => Advance(State.SelectNewBombA, State.SelectNewBombB);
		bomb2.OnInteract = () => Advance(CurrentState == State.SelectNewBombB ? State.SelectNewBombB : State.SelectNewBombA, State.PressButton);
		Bomb2.GetComponentInChildren<TutorialButtonComponent>().button.GetComponent<Selectable>().OnInteract = () => !Advance(State.PressButton, State.Rotate);
		Bomb2.GetComponent<FloatingHoldable>().OnTurned = rotation =>
		{
			if ((rotation * Vector3.forward).z < 0f)
			{
				Advance(State.Rotate, State.DeselectAndFinish);
			}
		};
		bomb2.OnSelect = () =>
		{
			if (CurrentState == State.DeselectAndFinish)
			{
				ProgressionManager.Instance.TutorialDone = true;
				ProgressionManager.Instance.Save();
				MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialComplete, MenuManager.TransitionType.Swap, null);
			}
		};
	}

	public override void SetupSelection()
	{
		CurrentState = State.SelectBomb;
		base.SetupSelection();
	}

	/// <summary>
	/// Goes on to the next step when at the given one; true either way, so a press goes on into the children.
	/// </summary>
	protected bool Advance(State from, State to)
	{
		if (CurrentState == from)
		{
			logger.DebugFormat("Controls tutorial: {0}", to);
			CurrentState = to;
		}
		return true;
	}
}
