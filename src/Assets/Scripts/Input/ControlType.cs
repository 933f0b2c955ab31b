/*
 * The two input kinds: a gamepad, or keyboard and mouse.
 */
namespace Assets.Scripts.Input
{
	public enum ControlType
	{
		Gamepad,
		KeyboardAndMouse
	}
}
