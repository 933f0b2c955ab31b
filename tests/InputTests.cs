/*
 * Checks how action bindings turn into on-screen hints, and how the virtual gamepad drives input.
 * With the keyboard active, ButtonCallout and BindingDisplay show key names as text. With a
 * gamepad they show icon materials from ButtonCalloutManager, and a callout shows a fallback
 * message when something is missing. TestGame.UseGamepad switches the active device to a
 * KTVirtualGamepadDevice and returns it, and the callout tests depend on that switch.
 */
using System.Linq;
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.Input;
using Assets.Scripts.Utility;
using InControl;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class InputTests
{
	[Fact]
	public void ButtonCalloutShowsTheKeyOrTheGamepadIcon()
	{
		TestGame.Start();
		ButtonCallout callout = CalloutLayouts.Callout(new GameObject("Screen"), "Select");
		// One frame lets the callout fill in its text.
		Player.Frame();
		// With the keyboard active, Select's default key is Return.
		Assert.Equal("Return", callout.FallbackText.text);
		Assert.False(callout.Icon.gameObject.activeSelf);

		TestGame.UseGamepad();
		Assert.True(callout.Icon.gameObject.activeSelf);
		Assert.False(callout.FallbackText.gameObject.activeSelf);
		// On a gamepad, Select shows the A-button icon and hides the text.
		Assert.Same(ButtonCalloutManager.Instance.IconButton_A, callout.Icon.sharedMaterial);
	}

	[Fact]
	public void ButtonCalloutNamesWhatIsMissing()
	{
		TestGame.Start();
		ButtonCallout callout = CalloutLayouts.Callout(new GameObject("Screen"), "Deselect");
		Player.Frame();
		// A fresh DefuserActions has no bindings, so the callout shows UNBOUND with the action
		// name.
		callout.SetPlayerActionSet(new DefuserActions());
		Assert.Equal("UNBOUND (Deselect)", callout.FallbackText.text);
		callout.PlayerAction = "Jump";
		callout.SetPlayerActionSet(KTInputManager.Instance.Actions);
		// An action name the set doesn't have is reported by name.
		Assert.Equal("Action Jump not found", callout.FallbackText.text);
		callout.SetPlayerActionSet(null);
		Assert.Equal("No ActionSet Configured", callout.FallbackText.text);
		// With a gamepad device set, the Escape key binding alone doesn't count, so the callout
		// still shows UNBOUND.
		DefuserActions keysOnly = new DefuserActions { Device = new KTVirtualGamepadDevice() };
		keysOnly.Deselect.AddDefaultBinding(Key.Escape);
		callout.PlayerAction = "Deselect";
		callout.SetPlayerActionSet(keysOnly);
		Assert.Equal("UNBOUND (Deselect)", callout.FallbackText.text);
	}

	[Fact]
	public void BindingDisplayJoinsKeysOrLaysIconsInARow()
	{
		TestGame.Start();
		BindingDisplay display = CalloutLayouts.Display(new GameObject("Screen"), "Select", "Deselect",
			"ChangeSelectionLeft", "ChangeSelectionUp", "ChangeSelectionRight", "ChangeSelectionDown");
		Player.Frame();
		// Key names are joined with ", " in the order the actions were given.
		Assert.Equal("Return, Escape, Left, Up, Right, Down", display.ButtonCallout.FallbackText.text);

		TestGame.UseGamepad();
		Player.Frame();
		ButtonCallout[] callouts = display.GetComponentsInChildren<ButtonCallout>();
		ButtonCalloutManager icons = ButtonCalloutManager.Instance;
		// The six actions give three icons: A, B, and a single D-pad icon that covers all four
		// directions.
		Assert.Equal(new[] { icons.IconButton_A, icons.IconButton_B, icons.Icon_DPad }, callouts.Select(c => c.Icon.sharedMaterial));
		// The icons sit 0.2 apart on x; rounding to three places absorbs float error.
		Assert.Equal(new[] { 0f, 0.2f, 0.4f }, callouts.Select(c => (float)System.Math.Round(c.transform.localPosition.x, 3)));
	}

	[Fact]
	public void VirtualGamepadPressesForOneFrameOrUntilCleared()
	{
		TestGame.Start();
		KTVirtualGamepadDevice pad = TestGame.UseGamepad();
		DefuserActions actions = KTInputManager.Instance.Actions;
		// false makes a one-frame press: WasPressed is true on the next frame, and the action is
		// released by the frame after.
		pad.DoAction(actions.Select, false);
		Player.Frame();
		Assert.True(actions.Select.WasPressed);
		Assert.Same(pad, InputManager.ActiveDevice);
		Player.Frame();
		Assert.False(actions.Select.IsPressed);

		// true holds the action until ClearAction, so it is still pressed after three frames.
		pad.DoAction(actions.Deselect, true);
		Player.RunFrames(3);
		Assert.True(actions.Deselect.IsPressed);
		pad.ClearAction(actions.Deselect);
		Player.Frame();
		Assert.False(actions.Deselect.IsPressed);
	}

	[Fact]
	public void ControlTypeChangeSwitchesTheShownHelpHints()
	{
		TestGame.Start();
		HelpHUD hud = new GameObject("HUD").AddComponent<HelpHUD>();
		HelpOverlay overlay = new GameObject("Overlay").AddComponent<HelpOverlay>();
		GameObject[] hints = { new GameObject("Pad"), new GameObject("Keys"), new GameObject("OverlayPad"), new GameObject("OverlayKeys") };
		hud.GamepadObjectsSandalone = new[] { hints[0] };
		hud.KeyboardSandalone = new[] { hints[1] };
		overlay.GamepadObjectsSandalone = new[] { hints[2] };
		overlay.KeyboardSandalone = new[] { hints[3] };
		// Gamepad turns on the pad hints of both the HUD and the overlay and turns off their
		// keyboard hints.
		KTInputManager.Instance.SetControlType(ControlType.Gamepad, false);
		Assert.Equal(new[] { true, false, true, false }, hints.Select(h => h.activeSelf));
		KTInputManager.Instance.SetControlType(ControlType.KeyboardAndMouse, false);
		Assert.Equal(new[] { false, true, false, true }, hints.Select(h => h.activeSelf));
	}

	[Fact]
	public void BindingUtilPrefersTheDeviceBindingAndFallsBackToTheKey()
	{
		TestGame.Start();
		DefuserActions actions = DefuserActions.CreateWithDefaultBindings();
		PlayerAction select = BindingUtil.GetPlayerActionFromSet("Select", actions);
		Assert.Null(BindingUtil.GetPlayerActionFromSet("Jump", actions));
		// With no device in the set there is no control type to return, so the result is None.
		Assert.Equal(InputControlType.None, BindingUtil.GetInputControlType(select, actions));
		actions.Device = new KTVirtualGamepadDevice();
		// Once a virtual gamepad is set, Select resolves to Action1.
		Assert.Equal(InputControlType.Action1, BindingUtil.GetInputControlType(select, actions));

		DefuserActions keysOnly = new DefuserActions { Device = actions.Device };
		keysOnly.RotateUp.AddDefaultBinding(Key.UpArrow);
		Assert.Equal(InputControlType.None, BindingUtil.GetInputControlType(keysOnly.RotateUp, keysOnly));
		// RotateUp has only a key binding, so there is no control type, but its key combo reads
		// "Up Arrow".
		Assert.Equal("Up Arrow", BindingUtil.GetKeyCombo(keysOnly.RotateUp, keysOnly).ToString());
	}
}
