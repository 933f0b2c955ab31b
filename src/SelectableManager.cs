using UnityEngine;

/// <summary>
/// Keeps the selectable that input is on, moves it through its parent's grid, selects into children and backs out;
/// selecting a floating holdable picks it up, and backing out of its top level puts it down.
/// </summary>
public class SelectableManager : MonoBehaviour
{
	protected Selectable currentSelectable;
	protected FloatingHoldable currentHoldable;

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SelectableManager));

	public Selectable GetCurrentSelectable()
	{
		return currentSelectable;
	}

	public FloatingHoldable GetCurrentFloatingHoldable()
	{
		return currentHoldable;
	}

	/// <summary>
	/// Makes the selectable the current one (highlighting it); with selectChild, selects into it as well.
	/// </summary>
	public void Select(Selectable selectable, bool selectChild)
	{
		Selectable previous = currentSelectable;
		currentSelectable = selectable;
		if (previous != null && previous != selectable)
		{
			previous.HandleDeselect(selectable);
		}
		if (selectable != null)
		{
			if (selectable != previous)
			{
				KTTrackedController.PlayHapticEvent(selectable.GetComponent<FloatingHoldable>() != null ? KTTrackedController.HapticType.HoldableSelection : KTTrackedController.HapticType.InteractiveSelection);
			}
			selectable.HandleSelect();
			if (selectChild)
			{
				HandleInteract();
			}
		}
	}

	public void Move(int dx, int dy)
	{
		if (currentSelectable == null || currentSelectable.Parent == null)
		{
			return;
		}
		Selectable next = currentSelectable.Parent.GetNearestChild(currentSelectable.x, currentSelectable.y, dx, dy);
		if (next != null)
		{
			Select(next, false);
		}
	}

	public void HandleInteract()
	{
		Selectable selectable = currentSelectable;
		if (selectable == null || !selectable.HandleInteract())
		{
			return;
		}
		FloatingHoldable holdable = selectable.GetComponent<FloatingHoldable>();
		if (holdable != null && currentHoldable == null)
		{
			logger.DebugFormat("Pick up {0}", holdable.name);
			currentHoldable = holdable;
			holdable.PickUp();
			KTTrackedController.PlayHapticEvent(KTTrackedController.HapticType.Grab);
		}
		else
		{
			KTTrackedController.PlayHapticEvent(KTTrackedController.HapticType.Interaction);
		}
		Selectable child = selectable.GetDefaultChild();
		if (child != null)
		{
			Select(child, false);
		}
	}

	public void HandleCancel()
	{
		Selectable selectable = currentSelectable;
		if (selectable == null || !selectable.HandleCancel())
		{
			return;
		}
		Selectable holdableSelectable = currentHoldable == null ? null : currentHoldable.GetComponent<Selectable>();
		if (holdableSelectable != null && (selectable == holdableSelectable || selectable.Parent == holdableSelectable))
		{
			logger.DebugFormat("Put down {0}", currentHoldable.name);
			currentHoldable.PutDown();
			currentHoldable = null;
			Select(holdableSelectable, false);
		}
		else if (selectable.Parent != null && selectable.Parent.Parent != null)
		{
			Select(selectable.Parent, false);
		}
	}

	/// <summary>
	/// Turns the held holdable by the rotate actions' values.
	/// </summary>
	public void HandleRotate(float horizontal, float vertical)
	{
		if (currentHoldable != null && (horizontal != 0f || vertical != 0f))
		{
			currentHoldable.Turn(horizontal, vertical);
		}
	}
}
