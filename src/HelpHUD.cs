using UnityEngine;

/// <summary>
/// Toggles HUD hints: gamepad objects and keyboard objects are always set to opposite states.
/// </summary>
public class HelpHUD : MonoBehaviour
{
	public GameObject[] KeyboardSandalone;

	public GameObject[] GamepadObjectsSandalone;

	public void ShowGamepadObjects(bool show)
	{
		GameObject[] gamepadObjectsSandalone = GamepadObjectsSandalone;
		foreach(GameObject gameObject in gamepadObjectsSandalone)
		{
			gameObject.SetActive(show);
		}
		GameObject[] keyboardSandalone = KeyboardSandalone;
		foreach(GameObject gameObject2 in keyboardSandalone)
		{
			gameObject2.SetActive(!show);
		}
	}
}
