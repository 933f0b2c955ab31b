using System;
using UnityEngine;

/// <summary>
/// A screen of the Unlock state: its cells are the grid of its Selectable, the root of input while shown.
/// </summary>
public class UnlockScreen : MenuScreen
{
	public override void SetupSelection()
	{
		KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
		KTInputManager.Instance.SelectRootDefault();
	}

	protected void OnPress(int cell, Action action)
	{
		GetComponent<Selectable>().Children[cell].OnInteract = () =>
		{
			action();
			return false;
		};
	}

	/// <summary>
	/// A screen's layout: cells named in rows of rowLength, null for an empty cell.
	/// </summary>
	public static T Create<T>(int rowLength, params string[] cells) where T : UnlockScreen
	{
		GameObject go = Layout.Prefab(typeof(T).Name);
		Selectable root = go.AddComponent<Selectable>();
		root.Children = Array.ConvertAll(cells, cell => cell == null ? null : Layout.Child<Selectable>(go, cell));
		root.ChildRowLength = rowLength;
		root.Init();
		return go.AddComponent<T>();
	}
}
