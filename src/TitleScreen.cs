using UnityEngine;

/// <summary>
/// The title in the loading scene: a Select from any device goes on to the main scene.
/// </summary>
public class TitleScreen : MonoBehaviour
{
	public const string MainSceneName = "mainScene";

	protected bool leaving;

	private void Update()
	{
		if (!leaving && KTInputManager.Instance.Actions.Select.WasPressed)
		{
			leaving = true;
			LoadingOverlay.Instance.Show();
			UnityEngine.SceneManagement.SceneManager.LoadScene(MainSceneName);
		}
	}
}
