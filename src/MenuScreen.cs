using System;
using log4net;
using UnityEngine;

/// <summary>
/// A screen that the menu manager shows; it takes input selection while shown.
/// </summary>
public class MenuScreen : MonoBehaviour
{
	protected static ILog logger = LogManager.GetLogger(typeof(MenuScreen));

	protected virtual void Awake()
	{
	}

	protected virtual void Update()
	{
	}

	public virtual void SetupSelection()
	{
	}

	public virtual void ReleaseSelection()
	{
	}

	public virtual void EnterScreenComplete()
	{
	}

	/// <summary>
	/// Hides the screen and takes it off the menu's stack, then calls back. Nothing animates here, so instant or
	/// not, it leaves at once.
	/// </summary>
	public void LeaveScreen(Action onComplete, bool instant)
	{
		MenuManager.Instance.RemoveScreen(this);
		gameObject.SetActive(false);
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
