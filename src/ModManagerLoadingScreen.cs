using System.Collections;
using Assets.Scripts.Mods.Screens;
using UnityEngine;

/// <summary>
/// Shown while the mods' meta-data is read again; then the mod manager's main menu.
/// </summary>
public class ModManagerLoadingScreen : MenuScreen
{
	public override void EnterScreenComplete()
	{
		base.EnterScreenComplete();
		StartCoroutine(Load());
	}

	protected IEnumerator Load()
	{
		yield return null;
		ModManager.Instance.ReloadModMetaData();
		ModManagerScreenManager.Instance.OpenMainMenuScreen();
	}
}
