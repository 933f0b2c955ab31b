/*
 * Defines eleven named player actions as an InControl action set. The constructor only creates the
 * actions. CreateWithDefaultBindings then gives each action one gamepad control and one keyboard
 * key through Bind. KTVirtualGamepadDevice presses an action by finding its first device binding,
 * so each action needs a gamepad control bound for that device to drive it.
 */
using InControl;

namespace Assets.Scripts.Input
{
	/// <summary>
	/// The player's actions: moving the selection, rotating the held object, selecting, deselecting and help.
	/// </summary>
	public class DefuserActions : PlayerActionSet
	{
		/// <summary>
		/// Each property is assigned once here, and its private setter keeps it fixed for the life
		/// of the set.
		/// </summary>
		public DefuserActions()
		{
			ChangeSelectionLeft = CreatePlayerAction("ChangeSelectionLeft");
			ChangeSelectionUp = CreatePlayerAction("ChangeSelectionUp");
			ChangeSelectionRight = CreatePlayerAction("ChangeSelectionRight");
			ChangeSelectionDown = CreatePlayerAction("ChangeSelectionDown");
			RotateLeft = CreatePlayerAction("RotateLeft");
			RotateUp = CreatePlayerAction("RotateUp");
			RotateRight = CreatePlayerAction("RotateRight");
			RotateDown = CreatePlayerAction("RotateDown");
			Select = CreatePlayerAction("Select");
			Deselect = CreatePlayerAction("Deselect");
			Help = CreatePlayerAction("Help");
		}

		public PlayerAction ChangeSelectionLeft { get; private set; }

		public PlayerAction ChangeSelectionUp { get; private set; }

		public PlayerAction ChangeSelectionRight { get; private set; }

		public PlayerAction ChangeSelectionDown { get; private set; }

		public PlayerAction RotateLeft { get; private set; }

		public PlayerAction RotateUp { get; private set; }

		public PlayerAction RotateRight { get; private set; }

		public PlayerAction RotateDown { get; private set; }

		public PlayerAction Select { get; private set; }

		public PlayerAction Deselect { get; private set; }

		public PlayerAction Help { get; private set; }

		/// <summary>
		/// A set bound to the gamepad (DPad, right stick, A, B, Back) and the keyboard (arrows, WASD, Return, Escape, F1).
		/// </summary>
		public static DefuserActions CreateWithDefaultBindings()
		{
			// The new set starts with no bindings, and every action is bound below before it is
			// returned.
			DefuserActions actions = new DefuserActions();
			Bind(actions.ChangeSelectionLeft, InputControlType.DPadLeft, Key.LeftArrow);
			Bind(actions.ChangeSelectionUp, InputControlType.DPadUp, Key.UpArrow);
			Bind(actions.ChangeSelectionRight, InputControlType.DPadRight, Key.RightArrow);
			Bind(actions.ChangeSelectionDown, InputControlType.DPadDown, Key.DownArrow);
			Bind(actions.RotateLeft, InputControlType.RightStickLeft, Key.A);
			Bind(actions.RotateUp, InputControlType.RightStickUp, Key.W);
			Bind(actions.RotateRight, InputControlType.RightStickRight, Key.D);
			Bind(actions.RotateDown, InputControlType.RightStickDown, Key.S);
			Bind(actions.Select, InputControlType.Action1, Key.Return);
			Bind(actions.Deselect, InputControlType.Action2, Key.Escape);
			Bind(actions.Help, InputControlType.Back, Key.F1);
			return actions;
		}

		/// <summary>
		/// The gamepad control is added before the key. KTVirtualGamepadDevice.GetControl looks
		/// through the bindings for a device binding, so the gamepad control is what the virtual
		/// device presses.
		/// </summary>
		private static void Bind(PlayerAction action, InputControlType control, Key key)
		{
			action.AddDefaultBinding(control);
			action.AddDefaultBinding(key);
		}
	}
}
