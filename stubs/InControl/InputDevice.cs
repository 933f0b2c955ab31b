// Stand-in for InControl (input library): a device and the controls it holds pressed this frame.
using System.Collections.Generic;

namespace InControl
{
	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice("None");

		protected readonly HashSet<InputControlType> pressedControls = new HashSet<InputControlType>();

		public InputDevice(string name)
		{
			Name = name;
		}

		public string Name { get; protected set; }

		public bool AnyControlPressed
		{
			get { return pressedControls.Count > 0; }
		}

		public bool IsPressed(InputControlType control)
		{
			return pressedControls.Contains(control);
		}

		// Called by InputManager at the start of every frame; a device sets its control states here.
		public virtual void Update()
		{
		}
	}
}
