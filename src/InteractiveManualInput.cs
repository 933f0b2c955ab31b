using Assets.Scripts.Input;
using UnityEngine;

/// <summary>
/// Drives the manual's own selectable manager with the player's input; the help action toggles its help overlay.
/// </summary>
public class InteractiveManualInput : MonoBehaviour
{
	public InteractiveManual Manual;

	private void Update()
	{
		KTInputManager input = KTInputManager.Instance;
		if(input.Actions.Help.WasPressed)
		{
			// The overlay was hidden when the control type last changed, so its hints are set here.
			Manual.HelpOverlay.ShowGamepadObjects(input.CurrentControlType == ControlType.Gamepad);
			Manual.ToggleHelpOverlay();
		}
		input.HandleSelectionInput(Manual.SelectableManager);
	}
}
