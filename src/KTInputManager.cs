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

	private void Awake()
	{
		Instance = this;
		CurrentDevice = InputDevice.Null;
		CurrentControlType = ControlType.KeyboardAndMouse;
		Actions = DefuserActions.CreateWithDefaultBindings();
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
	/// keyboard; every callout and binding display is handed them (only new ones unless all).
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
