// Stand-in for InControl (input library): a named action, its bindings and its state this frame.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
	public class PlayerAction
	{
		private readonly List<BindingSource> bindings = new List<BindingSource>();

		private bool lastPressed;

		/// <summary>
		/// Unlike InControl, which registers a new action with its owner set here, this stub leaves
		/// that to CreatePlayerAction.
		/// </summary>
		public PlayerAction(string name, PlayerActionSet owner)
		{
			Name = name;
			Owner = owner;
			Bindings = bindings.AsReadOnly();
		}

		public string Name { get; private set; }

		public PlayerActionSet Owner { get; private set; }

		public ReadOnlyCollection<BindingSource> Bindings { get; private set; }

		public bool IsPressed { get; private set; }

		public bool WasPressed
		{
			get { return IsPressed && !lastPressed; }
		}

		public void AddDefaultBinding(InputControlType control)
		{
			AddBinding(new DeviceBindingSource(control));
		}

		public void AddDefaultBinding(Key key)
		{
			AddBinding(new KeyBindingSource(key));
		}

		private void AddBinding(BindingSource binding)
		{
			binding.BoundTo = this;
			bindings.Add(binding);
		}

		internal void Update(InputDevice device)
		{
			lastPressed = IsPressed;
			IsPressed = bindings.Exists(binding => binding.IsPressed(device));
		}
	}
}
