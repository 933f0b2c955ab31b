/// <summary>
/// The screen before the controls tutorial: its cell begins it.
/// </summary>
public class ControlsTutorialIntro : UnlockScreen
{
	protected override void Awake()
	{
		OnPress(0, () => MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsTutorial, MenuManager.TransitionType.Swap, null));
	}
}
