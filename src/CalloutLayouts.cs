using TMPro;
using UnityEngine;

/// <summary>
/// The button callout and binding display views, with just the objects and fields their scripts bind.
/// </summary>
public static class CalloutLayouts
{
	public static ButtonCallout Callout(GameObject parent, string playerAction)
	{
		GameObject go = Layout.Child(parent, "ButtonCallout");
		// Kept asleep until its children are linked, which Awake hides.
		go.SetActive(false);
		ButtonCallout callout = go.AddComponent<ButtonCallout>();
		callout.PlayerAction = playerAction;
		callout.Icon = Layout.Child<MeshRenderer>(go, "Icon");
		// An icon quad a tenth of a unit square.
		callout.Icon.bounds = new Bounds(Vector3.zero, new Vector3(0.1f, 0.1f, 0f));
		callout.FallbackText = Layout.Child<TextMeshPro>(go, "FallbackText");
		go.SetActive(true);
		return callout;
	}

	public static BindingDisplay Display(GameObject parent, params string[] playerActions)
	{
		BindingDisplay display = Layout.Child<BindingDisplay>(parent, "BindingDisplay");
		display.PlayerActions = playerActions;
		display.ButtonCallout = Callout(display.gameObject, null);
		return display;
	}
}
