using Assets.Scripts.Progression;

/// <summary>
/// The screen that offers the game overview: its watch cell (first in VR, second otherwise, after Skip) plays it.
/// </summary>
public class LearnMoreScreen : UnlockScreen
{
	protected override void Awake()
	{
		bool vr = GetComponent<LearnMoreScreenVR>() != null;
		OnPress(vr ? 0 : 1, () =>
		{
			ProgressionManager.Instance.WatchedOverview = true;
			ProgressionManager.Instance.Save();
			SceneManager.Instance.UnlockState.Next();
		});
		if (!vr)
		{
			OnPress(0, () => SceneManager.Instance.UnlockState.Next());
		}
	}
}
