/*
 * Switches a HUD between gamepad and keyboard prompts by activating one group and deactivating the
 * other.
 */
using UnityEngine;

public class HelpHUD : MonoBehaviour
{
	public GameObject[] KeyboardSandalone;

	public GameObject[] GamepadObjectsSandalone;

	public void ShowGamepadObjects(bool show)
	{
		foreach(GameObject gamepadObject in GamepadObjectsSandalone)
		{
			gamepadObject.SetActive(show);
		}
		foreach(GameObject keyboardObject in KeyboardSandalone)
		{
			keyboardObject.SetActive(!show);
		}
	}
}
