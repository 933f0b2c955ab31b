using Assets.Scripts.Progression;

/// <summary>
/// A keypad: cells 0-8 are the digits 1-9, 10 is 0, 11 clears, 14 submits; the right code goes on, a wrong one clears.
/// </summary>
public class VerificationScreen : UnlockScreen
{
	public string Code;

	protected string entered = "";

	protected override void Awake()
	{
		for (int i = 0; i < 9; i++)
		{
			string digit = (i + 1).ToString();
			OnPress(i, () => entered += digit);
		}
		OnPress(10, () => entered += "0");
		OnPress(11, () => entered = "");
		OnPress(14, () =>
		{
			logger.InfoFormat("Verification code {0}", entered == Code ? "accepted" : "rejected");
			if (entered == Code)
			{
				ProgressionManager.Instance.Verified = true;
				ProgressionManager.Instance.Save();
				SceneManager.Instance.UnlockState.Next();
			}
			entered = "";
		});
	}
}
