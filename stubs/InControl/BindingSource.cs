// Stand-in for InControl (input library): what an action is bound to, a device control or a key.
namespace InControl
{
	public enum BindingSourceType
	{
		DeviceBindingSource,
		KeyBindingSource
	}

	public abstract class BindingSource
	{
		public PlayerAction BoundTo { get; internal set; }

		public abstract string DeviceName { get; }

		public abstract BindingSourceType BindingSourceType { get; }

		internal abstract bool IsPressed(InputDevice device);
	}

	public class DeviceBindingSource : BindingSource
	{
		public DeviceBindingSource(InputControlType control)
		{
			Control = control;
		}

		public InputControlType Control { get; private set; }

		// Any device may drive the binding: it names the device its action set reads from.
		public override string DeviceName
		{
			get
			{
				InputDevice device = BoundTo == null ? null : BoundTo.Owner.Device;
				return device == null ? "Controller" : device.Name;
			}
		}

		public override BindingSourceType BindingSourceType
		{
			get { return BindingSourceType.DeviceBindingSource; }
		}

		internal override bool IsPressed(InputDevice device)
		{
			return device != null && device.IsPressed(Control);
		}
	}

	public class KeyBindingSource : BindingSource
	{
		public KeyBindingSource(Key key)
		{
			Control = new KeyCombo(key);
		}

		public KeyCombo Control { get; private set; }

		public override string DeviceName
		{
			get { return "Keyboard"; }
		}

		public override BindingSourceType BindingSourceType
		{
			get { return BindingSourceType.KeyBindingSource; }
		}

		internal override bool IsPressed(InputDevice device)
		{
			return InputManager.KeysDown.Contains(Control.Key);
		}
	}

	public struct KeyCombo
	{
		public KeyCombo(Key key)
		{
			Key = key;
		}

		public Key Key { get; private set; }

		// "UpArrow" reads "Up Arrow"; other keys read as named.
		public override string ToString()
		{
			string name = Key.ToString();
			return name.EndsWith("Arrow") ? name.Substring(0, name.Length - 5) + " Arrow" : name;
		}
	}
}
