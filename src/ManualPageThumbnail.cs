using UnityEngine;

/// <summary>
/// A page of the manual in the grid view: selecting it names the page and scrolls its row into view, and
/// interacting opens the large page view.
/// </summary>
public class ManualPageThumbnail : MonoBehaviour
{
	public Renderer PageRenderer;

	public GameObject Highlight;

	public string DisplayText { get; set; }

	public int Index { get; set; }

	public int RowIndex { get; set; }

	protected InteractiveManualGridView gridView;

	public void SetGridViewParent(InteractiveManualGridView gridView)
	{
		this.gridView = gridView;
	}

	public void SetMaterial(Material material)
	{
		PageRenderer.sharedMaterial = material;
	}

	public void SetLocalPosition(Vector3 localPosition)
	{
		transform.localPosition = localPosition;
	}

	public bool OnInteract()
	{
		return gridView.SwitchToLargeManualPageView();
	}

	public void OnSelect()
	{
		Highlight.SetActive(true);
		gridView.SetCurrentSelection(Index);
		gridView.SetCurrentRow(RowIndex);
	}

	public void OnDeselect(Selectable newSelectable)
	{
		Highlight.SetActive(false);
	}

	public void Reset()
	{
		Highlight.SetActive(false);
	}
}
