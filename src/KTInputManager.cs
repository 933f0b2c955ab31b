using Assets.Scripts.Input;
using InControl;
using UnityEngine;

/// <summary>
/// Keeps the player's actions, the device they are read from and the control type that hints show.
/// </summary>
public class KTInputManager : MonoBehaviour
{
	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(KTInputManager));

	public static KTInputManager Instance { get; private set; }

	public static InputDevice CurrentDevice { get; private set; }

	public ControlType CurrentControlType { get; private set; }

	public DefuserActions Actions { get; private set; }

	/// <summary>
	/// Moves through the selectables of the game (not of the manual, which has its own).
	/// </summary>
	public SelectableManager SelectableManager { get; private set; }

	protected Selectable rootSelectable;

	/// <summary>
	/// The selectable whose grid input starts in; clearing it clears the selection.
	/// </summary>
	public Selectable RootSelectable
	{
		get { return rootSelectable; }
		set
		{
			rootSelectable = value;
			if(value == null)
			{
				SelectableManager.Select(null, false);
			}
		}
	}

	private void Awake()
	{
		Instance = this;
		CurrentDevice = InputDevice.Null;
		CurrentControlType = ControlType.KeyboardAndMouse;
		Actions = DefuserActions.CreateWithDefaultBindings();
		SelectableManager = gameObject.AddComponent<SelectableManager>();
	}

	private void OnDestroy()
	{
		if(Instance == this)
		{
			Instance = null;
		}
	}

	private void Update()
	{
		// Callouts made since the last frame get the actions too.
		HandOutActions(false);
		HandleSelectionInput(SelectableManager);
	}

	/// <summary>
	/// Drives a selectable manager with the player's actions: the four moves, select, deselect and the rotations.
	/// </summary>
	public void HandleSelectionInput(SelectableManager selectableManager)
	{
		if(Actions.ChangeSelectionLeft.WasPressed)
		{
			selectableManager.Move(-1, 0);
		}
		if(Actions.ChangeSelectionRight.WasPressed)
		{
			selectableManager.Move(1, 0);
		}
		if(Actions.ChangeSelectionUp.WasPressed)
		{
			selectableManager.Move(0, -1);
		}
		if(Actions.ChangeSelectionDown.WasPressed)
		{
			selectableManager.Move(0, 1);
		}
		if(Actions.Select.WasPressed)
		{
			selectableManager.HandleInteract();
		}
		if(Actions.Deselect.WasPressed)
		{
			selectableManager.HandleCancel();
		}
		selectableManager.HandleRotate(Value(Actions.RotateRight) - Value(Actions.RotateLeft), Value(Actions.RotateUp) - Value(Actions.RotateDown));
	}

	protected static float Value(InControl.PlayerAction action)
	{
		return action.IsPressed ? 1f : 0f;
	}

	public void SelectRootDefault()
	{
		if(rootSelectable != null)
		{
			SelectableManager.Select(rootSelectable.GetDefaultChild(), false);
		}
	}

	public void Select(Selectable selectable)
	{
		SelectableManager.Select(selectable, false);
	}

	public Selectable GetCurrentSelectable()
	{
		return SelectableManager.GetCurrentSelectable();
	}

	public void SetControlType(ControlType controlType, bool force)
	{
		if(controlType == CurrentControlType && !force)
		{
			return;
		}
		logger.InfoFormat("Control type: {0}", controlType);
		CurrentControlType = controlType;
		bool gamepad = controlType == ControlType.Gamepad;
		foreach(HelpHUD helpHUD in FindObjectsOfType<HelpHUD>())
		{
			helpHUD.ShowGamepadObjects(gamepad);
		}
		foreach(HelpOverlay helpOverlay in FindObjectsOfType<HelpOverlay>())
		{
			helpOverlay.ShowGamepadObjects(gamepad);
		}
		HandOutActions(true);
	}

	public void SetCurrentDevice(InputDevice device)
	{
		if(device == CurrentDevice)
		{
			return;
		}
		logger.InfoFormat("Current device: {0}", device == null ? "null" : device.Name);
		CurrentDevice = device;
		HandOutActions(true);
	}

	/// <summary>
	/// The actions read the current device while a gamepad is the control type, otherwise the
	/// active one (keys count either way); every callout and binding display is handed them (only
	/// new ones unless all).
	/// </summary>
	protected void HandOutActions(bool all)
	{
		Actions.Device = CurrentControlType == ControlType.Gamepad ? CurrentDevice : null;
		foreach(ButtonCallout callout in FindObjectsOfType<ButtonCallout>())
		{
			// A binding display sets its own callouts.
			if((all || callout.actionSet != Actions) && callout.GetComponentInParent<BindingDisplay>() == null)
			{
				callout.SetPlayerActionSet(Actions);
			}
		}
		foreach(BindingDisplay display in FindObjectsOfType<BindingDisplay>())
		{
			if(all || display.actionSet != Actions)
			{
				display.SetPlayerActionSet(Actions);
			}
		}
	}
}
