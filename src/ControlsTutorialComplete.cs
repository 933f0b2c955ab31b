/// <summary>
/// The screen after the controls tutorial: its cell goes on.
/// </summary>
public class ControlsTutorialComplete : UnlockScreen
{
	protected override void Awake()
	{
		OnPress(0, () => SceneManager.Instance.UnlockState.Next());
	}
}
