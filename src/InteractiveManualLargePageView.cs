using Assets.Scripts.Input;
using UnityEngine;

/// <summary>
/// The manual's pages at full size, two side by side where the screen is wide enough: the selection moves turn
/// the pages, the rotate actions pan them and Deselect goes back to the grid.
/// </summary>
public class InteractiveManualLargePageView : MonoBehaviour
{
	public Renderer LeftPage;

	public Renderer RightPage;

	/// <summary>
	/// Holds both pages; panning moves it.
	/// </summary>
	public Transform Pages;

	public float PanSpeed = 0.5f;

	public float MaxPan = 0.2f;

	protected InteractiveManual parentManual;

	protected int primaryPageIndex;

	protected Vector3 panOffset;

	/// <summary>
	/// Wider than 3:2, the same rule as the grid's wide layout.
	/// </summary>
	public bool IsSideBySideViewSupported
	{
		get
		{
			return Screen.height <= 0 || (float)Screen.width / Screen.height > 1.5f;
		}
	}

	public void SetParentManual(InteractiveManual manual)
	{
		parentManual = manual;
	}

	private void Awake()
	{
		GetComponent<Selectable>().OnCancel += BackToGridView;
	}

	private void OnEnable()
	{
		parentManual.SelectableManager.Select(GetComponent<Selectable>(), false);
	}

	private void Update()
	{
		DefuserActions actions = KTInputManager.Instance.Actions;
		int step = IsSideBySideViewSupported ? 2 : 1;
		if(actions.ChangeSelectionLeft.WasPressed)
		{
			ShowPage(primaryPageIndex - step);
		}
		if(actions.ChangeSelectionRight.WasPressed)
		{
			ShowPage(primaryPageIndex + step);
		}
		Vector3 pan = new Vector3(Value(actions.RotateRight) - Value(actions.RotateLeft), Value(actions.RotateUp) - Value(actions.RotateDown), 0f);
		if(pan != Vector3.zero)
		{
			panOffset -= pan * PanSpeed * Time.deltaTime;
			panOffset = new Vector3(Mathf.Clamp(panOffset.x, -MaxPan, MaxPan), Mathf.Clamp(panOffset.y, -MaxPan, MaxPan), 0f);
			PanToRememberedOffset();
		}
	}

	protected static float Value(InControl.PlayerAction action)
	{
		return action.IsPressed ? 1f : 0f;
	}

	public void Reset()
	{
		primaryPageIndex = 0;
		panOffset = Vector3.zero;
		PanToRememberedOffset();
	}

	public int GetPrimaryPageIndex()
	{
		return primaryPageIndex;
	}

	/// <summary>
	/// Shows the page (clamped to the manual), with the next one beside it in the side-by-side view.
	/// </summary>
	public void ShowPage(int pageIndex)
	{
		primaryPageIndex = Mathf.Clamp(pageIndex, 0, parentManual.ManualPageMaterials.Count - 1);
		SetPage(LeftPage, primaryPageIndex);
		SetPage(RightPage, IsSideBySideViewSupported ? primaryPageIndex + 1 : -1);
	}

	protected void SetPage(Renderer pageRenderer, int index)
	{
		pageRenderer.enabled = index >= 0 && index < parentManual.ManualPageMaterials.Count;
		if(pageRenderer.enabled)
		{
			pageRenderer.sharedMaterial = parentManual.ManualPageMaterials[index];
		}
	}

	public void PanToRememberedOffset()
	{
		Pages.localPosition = panOffset;
	}

	protected bool BackToGridView()
	{
		parentManual.ChangeView(InteractiveManual.ViewEnum.GridView);
		return false;
	}
}
