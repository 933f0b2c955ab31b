/*
 * Shows one input binding either as an icon mesh or as a text label by switching which of its two
 * child objects is active. For its own PlayerAction name, Refresh (run from Start or
 * SetPlayerActionSet) finds the action in the set, and Set(PlayerAction) shows the first binding
 * for the set's device, or for the keyboard when there is none. Gamepad controls map to an
 * IconEnum through GetIconForControl. Set(IconEnum) then takes a material from
 * ButtonCalloutManager.Instance, falling back to GetFallbackText when that material is null.
 * BindingDisplay also calls the static mapper, Set(IconEnum), SetAsText and GetSize directly,
 * without going through Refresh.
 */
using InControl;
using TMPro;
using UnityEngine;

public class ButtonCallout : MonoBehaviour
{
	/// <summary>
	/// None marks a control with no icon, and callers test for it to fall back to text.
	/// </summary>
	public enum IconEnum
	{
		None,
		Button_A,
		Button_B,
		Button_X,
		Button_Y,
		Button_Start,
		Button_Back,
		DPad,
		LeftStick,
		RightStick,
		LeftBumper,
		RightBumper,
		LeftTrigger,
		RightTrigger
	}

	public MeshRenderer Icon;

	public TextMeshPro FallbackText;

	/// <summary>
	/// Compared exactly, with case-sensitive string Equals, against each action name in actionSet.
	/// </summary>
	public string PlayerAction;

	protected IconEnum iconType;

	public PlayerActionSet actionSet;

	/// <summary>
	/// Set in Start. Before that, Refresh does nothing.
	/// </summary>
	protected bool isInitialized;

	/// <summary>
	/// Both children start hidden, so nothing shows until Set or SetAsText picks one.
	/// </summary>
	private void Awake()
	{
		Icon.gameObject.SetActive(false);
		FallbackText.gameObject.SetActive(false);
	}

	private void Start()
	{
		isInitialized = true;
		if(actionSet != null)
		{
			Refresh();
		}
	}

	public void SetPlayerActionSet(PlayerActionSet actionSet)
	{
		this.actionSet = actionSet;
		Refresh();
	}

	private void Refresh()
	{
		if(!isInitialized)
		{
			return;
		}
		bool found = false;
		// Only the first action whose name matches is used, because the loop breaks on it.
		if(actionSet != null && !string.IsNullOrEmpty(PlayerAction))
		{
			foreach(PlayerAction action in actionSet.Actions)
			{
				if(action.Name.Equals(PlayerAction))
				{
					Set(action);
					found = true;
					break;
				}
			}
		}
		if(!found)
		{
			// The messages are checked in order: missing set, then empty name, then a name absent
			// from the set.
			if(actionSet == null)
			{
				SetAsText("No ActionSet Configured");
				return;
			}
			if(string.IsNullOrEmpty(PlayerAction))
			{
				SetAsText("PlayerAction is null");
				return;
			}
			SetAsText("Action " + PlayerAction + " not found");
		}
	}

	protected void Set(PlayerAction action)
	{
		if(action.Bindings != null && action.Bindings.Count > 0 && actionSet != null)
		{
			// A missing device or InputDevice.Null means keyboard bindings. Binding device names
			// are compared to "Keyboard" or to the device's Name.
			bool useKeyboard = actionSet.Device == null || actionSet.Device == InputDevice.Null;
			string deviceName = useKeyboard ? "Keyboard" : actionSet.Device.Name;
			foreach(BindingSource binding in action.Bindings)
			{
				// Only the first binding for this device is shown, and later ones are ignored.
				if(binding.DeviceName == deviceName)
				{
					switch(binding.BindingSourceType)
					{
					case BindingSourceType.DeviceBindingSource:
					{
						InputControlType control = ((DeviceBindingSource)binding).Control;
						IconEnum iconForControl = GetIconForControl(control);
						if(iconForControl != IconEnum.None)
						{
							Set(iconForControl);
						}
						else
						{
							// An unmapped control shows as its enum name in parentheses, e.g.
							// "(LeftStickButton)".
							SetAsText(string.Format("({0})", control));
						}
						break;
					}
					case BindingSourceType.KeyBindingSource:
						SetAsText(((KeyBindingSource)binding).Control.ToString());
						break;
					}
					return;
				}
			}
		}
		// No bindings, or none for the active device.
		SetAsText("UNBOUND (" + action.Name + ")");
	}

	/// <summary>
	/// Several controls share one icon. All four D-pad directions give DPad, Back and Select give
	/// Button_Back, and Start and Options give Button_Start. Any control not listed gives None.
	/// </summary>
	public static IconEnum GetIconForControl(InputControlType controlType)
	{
		switch(controlType)
		{
		case InputControlType.Action1:
			return IconEnum.Button_A;
		case InputControlType.Action2:
			return IconEnum.Button_B;
		case InputControlType.Action3:
			return IconEnum.Button_X;
		case InputControlType.Action4:
			return IconEnum.Button_Y;
		case InputControlType.Back:
		case InputControlType.Select:
			return IconEnum.Button_Back;
		case InputControlType.Start:
		case InputControlType.Options:
			return IconEnum.Button_Start;
		case InputControlType.DPadUp:
		case InputControlType.DPadDown:
		case InputControlType.DPadLeft:
		case InputControlType.DPadRight:
			return IconEnum.DPad;
		case InputControlType.LeftBumper:
			return IconEnum.LeftBumper;
		case InputControlType.RightBumper:
			return IconEnum.RightBumper;
		case InputControlType.LeftTrigger:
			return IconEnum.LeftTrigger;
		case InputControlType.RightTrigger:
			return IconEnum.RightTrigger;
		case InputControlType.LeftStickUp:
		case InputControlType.LeftStickDown:
		case InputControlType.LeftStickLeft:
		case InputControlType.LeftStickRight:
			return IconEnum.LeftStick;
		case InputControlType.RightStickUp:
		case InputControlType.RightStickDown:
		case InputControlType.RightStickLeft:
		case InputControlType.RightStickRight:
			return IconEnum.RightStick;
		default:
			return IconEnum.None;
		}
	}

	public void Set(IconEnum iconType)
	{
		// The material stays null for None and for any icon whose manager material is unassigned,
		// and both cases fall back to text.
		Material material = null;
		switch(iconType)
		{
		case IconEnum.Button_A:
			material = ButtonCalloutManager.Instance.IconButton_A;
			break;
		case IconEnum.Button_B:
			material = ButtonCalloutManager.Instance.IconButton_B;
			break;
		case IconEnum.Button_X:
			material = ButtonCalloutManager.Instance.IconButton_X;
			break;
		case IconEnum.Button_Y:
			material = ButtonCalloutManager.Instance.IconButton_Y;
			break;
		case IconEnum.Button_Start:
			material = ButtonCalloutManager.Instance.IconButton_Start;
			break;
		case IconEnum.Button_Back:
			material = ButtonCalloutManager.Instance.IconButton_Back;
			break;
		case IconEnum.DPad:
			material = ButtonCalloutManager.Instance.Icon_DPad;
			break;
		case IconEnum.LeftStick:
			material = ButtonCalloutManager.Instance.Icon_LeftStick;
			break;
		case IconEnum.RightStick:
			material = ButtonCalloutManager.Instance.Icon_RightStick;
			break;
		case IconEnum.LeftBumper:
			material = ButtonCalloutManager.Instance.Icon_LeftBumper;
			break;
		case IconEnum.RightBumper:
			material = ButtonCalloutManager.Instance.Icon_RightBumper;
			break;
		case IconEnum.LeftTrigger:
			material = ButtonCalloutManager.Instance.Icon_LeftTrigger;
			break;
		case IconEnum.RightTrigger:
			material = ButtonCalloutManager.Instance.Icon_RightTrigger;
			break;
		}
		if(material != null)
		{
			// The text is hidden before the icon is shown, so only one of the two is visible.
			FallbackText.gameObject.SetActive(false);
			Icon.gameObject.SetActive(true);
			Icon.sharedMaterial = material;
		}
		else
		{
			// For None, this yields "ButtonNotFound".
			SetAsText(GetFallbackText(iconType));
		}
	}

	/// <summary>
	/// Any icon without a case here, including None, returns "ButtonNotFound".
	/// </summary>
	public static string GetFallbackText(IconEnum icon)
	{
		string result = "ButtonNotFound";
		switch(icon)
		{
		case IconEnum.Button_A:
			result = "A";
			break;
		case IconEnum.Button_B:
			result = "B";
			break;
		case IconEnum.Button_X:
			result = "X";
			break;
		case IconEnum.Button_Y:
			result = "Y";
			break;
		case IconEnum.Button_Start:
			result = "Start";
			break;
		case IconEnum.DPad:
			result = "DPad";
			break;
		case IconEnum.LeftStick:
			result = "Left Stick";
			break;
		case IconEnum.RightStick:
			result = "Right Stick";
			break;
		case IconEnum.LeftBumper:
			result = "Left Bumper";
			break;
		case IconEnum.RightBumper:
			result = "Right Bumper";
			break;
		case IconEnum.LeftTrigger:
			result = "Left Trigger";
			break;
		case IconEnum.RightTrigger:
			result = "Right Trigger";
			break;
		}
		return result;
	}

	public void SetAsText(string text)
	{
		Icon.gameObject.SetActive(false);
		FallbackText.gameObject.SetActive(true);
		FallbackText.text = text;
		// Rebuilds the text mesh immediately, so the bounds read by GetSize match the new text in
		// the same frame.
		FallbackText.ForceMeshUpdate();
	}

	/// <summary>
	/// Returns zero when neither child is active, for example before any Set call. BindingDisplay
	/// uses the x component to space its clones.
	/// </summary>
	public Vector3 GetSize()
	{
		Vector3 size = Vector3.zero;
		if(Icon.gameObject.activeSelf)
		{
			// Renderer bounds are already in world space; the text's bounds are its mesh's own.
			size = Icon.GetComponent<MeshRenderer>().bounds.size;
		}
		else if(FallbackText.gameObject.activeSelf)
		{
			size = FallbackText.bounds.size;
			size.Scale(FallbackText.transform.lossyScale);
		}
		return size;
	}
}
