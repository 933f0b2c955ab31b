// Stand-in for InControl (input library): a set of actions read from one device (or the active one).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
	public abstract class PlayerActionSet
	{
		private readonly List<PlayerAction> actions = new List<PlayerAction>();

		protected PlayerActionSet()
		{
			Actions = actions.AsReadOnly();
			InputManager.AddActionSet(this);
		}

		// Null reads the active device.
		public InputDevice Device { get; set; }

		public ReadOnlyCollection<PlayerAction> Actions { get; private set; }

		protected PlayerAction CreatePlayerAction(string name)
		{
			PlayerAction action = new PlayerAction(name, this);
			actions.Add(action);
			return action;
		}

		internal void Update()
		{
			InputDevice device = Device ?? InputManager.ActiveDevice;
			foreach(PlayerAction action in actions)
			{
				action.Update(device);
			}
		}
	}
}
