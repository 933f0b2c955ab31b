using System;
using Assets.Scripts.Missions;
using Assets.Scripts.Settings;
using UnityEngine;

/// <summary>
/// The setup room's freeplay device: its controls step the time and the module count within bounds (the module
/// maximum is a mod casing's when mods offer a bigger one), toggle needy modules and hardcore, and start a round.
/// </summary>
public class FreeplayDevice : MonoBehaviour
{
	public const float TimeStep = 30f;
	public const float MinTime = 60f;
	public const float MaxTime = 600f;

	public MonoBehaviour TimeIncrement;
	public MonoBehaviour TimeDecrement;
	public MonoBehaviour ModuleCountIncrement;
	public MonoBehaviour ModuleCountDecrement;
	public MonoBehaviour NeedyToggle;
	public MonoBehaviour HardcoreToggle;
	public MonoBehaviour StartButton;

	public FreeplaySettings CurrentSettings { get; protected set; }

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(FreeplayDevice));

	private void Awake()
	{
		CurrentSettings = FreeplaySettings.CreateDefaultFreeplaySettings();
		int maxModules = Mathf.Max(BombGenerator.MaxModules, ModManager.Instance.AreModsEnabled() ? ModManager.Instance.GetMaximumModules() : 0);
		OnPress(TimeIncrement, () => CurrentSettings.Time = Mathf.Min(CurrentSettings.Time + TimeStep, MaxTime));
		OnPress(TimeDecrement, () => CurrentSettings.Time = Mathf.Max(CurrentSettings.Time - TimeStep, MinTime));
		OnPress(ModuleCountIncrement, () => CurrentSettings.ModuleCount = Mathf.Min(CurrentSettings.ModuleCount + 1, maxModules));
		OnPress(ModuleCountDecrement, () => CurrentSettings.ModuleCount = Mathf.Max(CurrentSettings.ModuleCount - 1, 1));
		OnPress(NeedyToggle, () => CurrentSettings.HasNeedy = !CurrentSettings.HasNeedy);
		OnPress(HardcoreToggle, () => CurrentSettings.IsHardCore = !CurrentSettings.IsHardCore);
		OnPress(StartButton, () => SceneManager.Instance.EnterGameplayState(FreeplayMissionGenerator.Generate(CurrentSettings)));
	}

	protected void OnPress(MonoBehaviour control, Action action)
	{
		control.GetComponent<Selectable>().OnInteract = () =>
		{
			action();
			logger.DebugFormat("Freeplay: {0}", CurrentSettings);
			return false;
		};
	}

	/// <summary>
	/// Gives the holdable's layout the device and its controls, each a Selectable in the holdable's grid (rows of two).
	/// </summary>
	public static void AddLayout(GameObject holdable)
	{
		FreeplayDevice device = holdable.AddComponent<FreeplayDevice>();
		Selectable[] controls = new Selectable[7];
		string[] names = { "TimeDecrement", "TimeIncrement", "ModuleCountDecrement", "ModuleCountIncrement", "NeedyToggle", "HardcoreToggle", "StartButton" };
		for (int i = 0; i < controls.Length; i++)
		{
			controls[i] = Layout.Child<Selectable>(holdable, names[i]);
			typeof(FreeplayDevice).GetField(names[i]).SetValue(device, controls[i]);
		}
		Selectable selectable = holdable.GetComponent<Selectable>();
		selectable.Children = controls;
		selectable.ChildRowLength = 2;
		selectable.Init();
	}
}
