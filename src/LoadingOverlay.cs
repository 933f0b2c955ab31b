using System;
using UnityEngine;

/// <summary>
/// Covers the view while a scene loads or the game changes state.
/// </summary>
public class LoadingOverlay : MonoBehaviour
{
	public static LoadingOverlay Instance { get; protected set; }

	public bool IsVisible { get; protected set; }

	public Action OnLoadingOverlayEnabled;
	public Action OnLoadingOverlayDisabled;

	private void Awake()
	{
		Instance = this;
	}

	public void Show()
	{
		IsVisible = true;
		if (OnLoadingOverlayEnabled != null)
		{
			OnLoadingOverlayEnabled();
		}
	}

	public void Hide()
	{
		IsVisible = false;
		if (OnLoadingOverlayDisabled != null)
		{
			OnLoadingOverlayDisabled();
		}
	}
}
