using UnityEngine;

/// <summary>
/// Each pair of arrays is kept mutually exclusive: one set is shown and the other hidden.
/// </summary>
public class HelpOverlay : MonoBehaviour
{
	public GameObject[] TwoPageViewObjectsStandalone;

	public GameObject[] NoTwoPageViewObjectsStandalone;

	public GameObject[] KeyboardSandalone;

	public GameObject[] GamepadObjectsSandalone;

	/// <summary>
	/// Called from InteractiveManual.Awake with LargePageView.IsSideBySideViewSupported.
	/// </summary>
	public void SetTwoPageViewObjects(bool show)
	{
		GameObject[] twoPageViewObjectsStandalone = TwoPageViewObjectsStandalone;
		foreach(GameObject gameObject in twoPageViewObjectsStandalone)
		{
			gameObject.SetActive(show);
		}
		GameObject[] noTwoPageViewObjectsStandalone = NoTwoPageViewObjectsStandalone;
		foreach(GameObject gameObject2 in noTwoPageViewObjectsStandalone)
		{
			gameObject2.SetActive(!show);
		}
	}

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
