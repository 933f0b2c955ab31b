using System.Collections.Generic;
using InControl;

namespace Assets.Scripts.AutomatedTesting
{
	/// <summary>
	/// A gamepad driven by code: an action is done by pressing the control it is bound to.
	/// </summary>
	public class KTVirtualGamepadDevice : InputDevice
	{
		protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(KTVirtualGamepadDevice));

		protected HashSet<InputControlType> heldControls = new HashSet<InputControlType>();

		protected HashSet<InputControlType> tappedControls = new HashSet<InputControlType>();

		public KTVirtualGamepadDevice() : base("Virtual Gamepad")
		{
		}

		/// <summary>
		/// Presses the action's control for the next frame only, or until ClearAction when held.
		/// </summary>
		public void DoAction(PlayerAction action, bool hold)
		{
			InputControlType control = GetControl(action);
			if(control == InputControlType.None)
			{
				logger.WarnFormat("No control is bound to {0}", action.Name);
			}
			else if(hold)
			{
				heldControls.Add(control);
			}
			else
			{
				tappedControls.Add(control);
			}
		}

		public void ClearAction(PlayerAction action)
		{
			heldControls.Remove(GetControl(action));
		}

		/// <summary>
		/// A tap of a control still down from the frame before waits a frame up, so that it is a press of its own.
		/// </summary>
		public override void Update()
		{
			HashSet<InputControlType> wasDown = new HashSet<InputControlType>(pressedControls);
			pressedControls.Clear();
			pressedControls.UnionWith(heldControls);
			foreach(InputControlType control in new List<InputControlType>(tappedControls))
			{
				if(!wasDown.Contains(control))
				{
					pressedControls.Add(control);
					tappedControls.Remove(control);
				}
			}
		}

		protected static InputControlType GetControl(PlayerAction action)
		{
			foreach(BindingSource binding in action.Bindings)
			{
				if(binding.BindingSourceType == BindingSourceType.DeviceBindingSource)
				{
					return ((DeviceBindingSource)binding).Control;
				}
			}
			return InputControlType.None;
		}
	}
}
