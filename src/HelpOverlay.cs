/*
 * Toggles two pairs of opposing object groups on a help overlay. One pair depends on whether the
 * two-page view is available, the other on gamepad versus keyboard prompts. Each setter shows one
 * group and hides its counterpart.
 */
using UnityEngine;

public class HelpOverlay : MonoBehaviour
{
	public GameObject[] TwoPageViewObjectsStandalone;

	public GameObject[] NoTwoPageViewObjectsStandalone;

	public GameObject[] KeyboardSandalone;

	public GameObject[] GamepadObjectsSandalone;

	public void SetTwoPageViewObjects(bool show)
	{
		foreach(GameObject twoPageViewObject in TwoPageViewObjectsStandalone)
		{
			twoPageViewObject.SetActive(show);
		}
		foreach(GameObject noTwoPageViewObject in NoTwoPageViewObjectsStandalone)
		{
			noTwoPageViewObject.SetActive(!show);
		}
	}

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
