using System;
using UnityEngine;

/// <summary>
/// Something the player's input can highlight and select. Its children form a grid of rows of ChildRowLength;
/// a null child is an empty cell.
/// </summary>
public class Selectable : MonoBehaviour
{
	public Selectable Parent;

	/// <summary>
	/// The child grid, in rows of ChildRowLength.
	/// </summary>
	public Selectable[] Children = new Selectable[0];

	public int ChildRowLength = 1;

	[HideInInspector]
	public int x;

	[HideInInspector]
	public int y;

	/// <summary>
	/// Raised by Select; a handler returns false when it has dealt with the press, true to go on into the children.
	/// </summary>
	public Func<bool> OnInteract;

	/// <summary>
	/// Raised by Deselect; a handler returns false when it has dealt with the press, true to go back to the parent.
	/// </summary>
	public Func<bool> OnCancel;

	public Action OnHighlight;
	public Action OnSelect;
	public Action<Selectable> OnDeselect;

	/// <summary>
	/// Gives each child its place in the grid and this as its parent.
	/// </summary>
	public void Init()
	{
		for (int i = 0; i < Children.Length; i++)
		{
			if (Children[i] != null)
			{
				Children[i].x = i % ChildRowLength;
				Children[i].y = i / ChildRowLength;
				Children[i].Parent = this;
			}
		}
	}

	public Selectable GetChild(int childX, int childY)
	{
		int index = childY * ChildRowLength + childX;
		if (childX < 0 || childX >= ChildRowLength || childY < 0 || index >= Children.Length)
		{
			return null;
		}
		return Children[index];
	}

	public Selectable GetDefaultChild()
	{
		foreach (Selectable child in Children)
		{
			if (child != null)
			{
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// The nearest child one or more cells away from (fromX, fromY) in the direction (dx, dy), skipping empty cells;
	/// null at the edge of the grid.
	/// </summary>
	public Selectable GetNearestChild(int fromX, int fromY, int dx, int dy)
	{
		int rows = (Children.Length + ChildRowLength - 1) / ChildRowLength;
		int across = dx != 0 ? rows : ChildRowLength;
		for (int step = 1; ; step++)
		{
			int lineX = fromX + dx * step;
			int lineY = fromY + dy * step;
			if (lineX < 0 || lineX >= ChildRowLength || lineY < 0 || lineY >= rows)
			{
				return null;
			}
			for (int offset = 0; offset < across; offset++)
			{
				foreach (int side in new[] { -offset, offset })
				{
					Selectable child = dx != 0 ? GetChild(lineX, fromY + side) : GetChild(fromX + side, lineY);
					if (child != null)
					{
						return child;
					}
				}
			}
		}
	}

	public bool HandleInteract()
	{
		return OnInteract == null || OnInteract();
	}

	public bool HandleCancel()
	{
		return OnCancel == null || OnCancel();
	}

	public void HandleSelect()
	{
		if (OnHighlight != null)
		{
			OnHighlight();
		}
		if (OnSelect != null)
		{
			OnSelect();
		}
	}

	public void HandleDeselect(Selectable newSelectable)
	{
		if (OnDeselect != null)
		{
			OnDeselect(newSelectable);
		}
	}
}
