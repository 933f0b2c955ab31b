using System.Collections;
using Assets.Scripts.Mods.Screens;
using TMPro;
using UnityEngine;

/// <summary>
/// Loads the enabled mods, showing each step; then the manual instructions the first time in a session, else back
/// to the game.
/// </summary>
public class ModLoadingScreen : MenuScreen
{
	public TextMeshProUGUI StatusText;

	public override void EnterScreenComplete()
	{
		base.EnterScreenComplete();
		StartCoroutine(Load());
	}

	protected IEnumerator Load()
	{
		ModManager.Instance.OnLoadingStringChange += ShowStatus;
		yield return ModManager.Instance.CheckAndLoadMods();
		ModManager.Instance.OnLoadingStringChange -= ShowStatus;
		if (!ModManagerManualInstructionScreen.HasShownOnce)
		{
			ModManagerScreenManager.Instance.OpenModManualInstructionScreen();
		}
		else
		{
			SceneManager.Instance.ModManagerState.ReturnToSetupState();
		}
	}

	protected void ShowStatus(string status, string filePath)
	{
		StatusText.text = status;
	}
}
