// Stand-in for InControl (input library): the controls of a device, and the keyboard's keys.
namespace InControl
{
	public enum InputControlType
	{
		None,
		LeftStickUp,
		LeftStickDown,
		LeftStickLeft,
		LeftStickRight,
		RightStickUp,
		RightStickDown,
		RightStickLeft,
		RightStickRight,
		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight,
		LeftTrigger,
		RightTrigger,
		LeftBumper,
		RightBumper,
		Action1,
		Action2,
		Action3,
		Action4,
		Back,
		Start,
		Select,
		Options
	}

	public enum Key
	{
		None,
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow,
		W,
		A,
		S,
		D,
		Return,
		Escape,
		F1
	}
}
