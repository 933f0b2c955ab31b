using InControl;

namespace Assets.Scripts.Utility
{
	public class BindingUtil
	{
		protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(BindingUtil));

		/// <summary>
		/// Returns the set's action of that name, or null when the set has none.
		/// </summary>
		public static PlayerAction GetPlayerActionFromSet(string actionName, PlayerActionSet actionSet)
		{
			foreach(PlayerAction action in actionSet.Actions)
			{
				if(action.Name == actionName)
				{
					return action;
				}
			}
			logger.WarnFormat("Action {0} not found", actionName);
			return null;
		}

		/// <summary>
		/// Returns the control bound for the set's device; None when the set reads the keyboard or
		/// only a key is bound.
		/// </summary>
		public static InputControlType GetInputControlType(PlayerAction action, PlayerActionSet actionSet)
		{
			if(actionSet.Device != null && actionSet.Device != InputDevice.Null)
			{
				foreach(BindingSource binding in action.Bindings)
				{
					if(binding.BindingSourceType == BindingSourceType.DeviceBindingSource && binding.DeviceName == actionSet.Device.Name)
					{
						return ((DeviceBindingSource)binding).Control;
					}
				}
			}
			return InputControlType.None;
		}

		/// <summary>
		/// Returns the first key bound to the action, or an empty combo.
		/// </summary>
		public static KeyCombo GetKeyCombo(PlayerAction action, PlayerActionSet actionSet)
		{
			foreach(BindingSource binding in action.Bindings)
			{
				if(binding.BindingSourceType == BindingSourceType.KeyBindingSource)
				{
					return ((KeyBindingSource)binding).Control;
				}
			}
			return new KeyCombo(Key.None);
		}
	}
}
