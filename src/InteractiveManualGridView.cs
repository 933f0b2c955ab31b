/*
 * Builds and lays out a scrollable grid of page thumbnails for the manual and tracks which page is
 * selected. Awake creates one thumbnail per PageNames entry in a single section, links each
 * thumbnail's Selectable to the grid's Selectable, and calls Layout. Layout places thumbnails row
 * by row and fills the grid Selectable's Children array, choosing 6 or 5 per row by aspect ratio
 * and adding a row when mods are on. Layout reruns on resolution changes and on the mods event.
 * SetCurrentRow scrolls the container so the selected row stays within the two visible rows.
 */
using System.Collections.Generic;
using Events;
using TMPro;
using UnityEngine;

public class InteractiveManualGridView : MonoBehaviour
{
	/// <summary>
	/// A named group of page indices. Layout starts each section on a new row.
	/// </summary>
	protected struct Section
	{
		public string Name;

		public List<int> PageIndices;
	}

	public ManualPageThumbnail ThumbnailPrefab;

	public TextMeshPro PageNameLabel;

	public GameObject ThumbnailsParent;

	public List<string> PageNames;

	public Material[] ThumbnailMaterialsPC;

	public Material[] ThumbnailMaterialsPS4;

	public GameObject ModManualWarning;

	public Selectable ModManualButton;

	protected InteractiveManual parentManual;

	protected float HORZ_SPACING = 0.225f;

	protected float VERT_SPACING = 0.264f;

	protected int ROWS_VISIBLE_AT_ONE_TIME = 2;

	/// <summary>
	/// Index of the first visible row. The container's local y is this value times VERT_SPACING.
	/// </summary>
	protected int currentTopRow;

	protected int PAGES_PER_ROW_WIDE_ASPECT_RATIO = 6;

	protected int PAGES_PER_ROW_NARROW_ASPECT_RATIO = 5;

	/// <summary>
	/// Runtime parent of every thumbnail, so moving it scrolls them all together.
	/// </summary>
	protected GameObject thumbnailsContainer;

	protected List<ManualPageThumbnail> thumbnails;

	protected List<Section> sections;

	protected Assets.Scripts.Platform.AbstractPlatformUtil abstractPlatformUtil;

	public Material[] ThumbnailMaterials
	{
		get
		{
			return ThumbnailMaterialsPC;
		}
	}

	public int CurrentPageIndex { get; protected set; }

	private void Awake()
	{
		thumbnailsContainer = new GameObject("Thumbnails Container");
		thumbnailsContainer.transform.parent = ThumbnailsParent.transform;
		thumbnailsContainer.transform.localPosition = Vector3.zero;
		sections = CreateOneSection();
		thumbnails = new List<ManualPageThumbnail>();
		Selectable gridSelectable = GetComponent<Selectable>();
		foreach(Section section in sections)
		{
			for(int i = 0; i < section.PageIndices.Count; i++)
			{
				int pageIndex = section.PageIndices[i];
				// PageNames and ThumbnailMaterials share the same page index, so the material
				// array needs at least as many entries as PageNames.
				ManualPageThumbnail manualPageThumbnail = CreateThumbnail(PageNames[pageIndex], pageIndex, ThumbnailMaterials[pageIndex]);
				thumbnails.Add(manualPageThumbnail);
				Selectable selectable = manualPageThumbnail.GetComponent<Selectable>();
				selectable.Parent = gridSelectable;
				// Handlers are attached once here. Layout only moves thumbnails and refills
				// Children, so relayouts add no duplicate handlers.
				selectable.OnInteract += manualPageThumbnail.OnInteract;
				selectable.OnSelect += manualPageThumbnail.OnSelect;
				selectable.OnDeselect += manualPageThumbnail.OnDeselect;
			}
		}
		GameEvents.OnModsEnabled += ModsEnabled;
		ModManualButton.OnInteract += ShowModManualFolder;
		Assets.Scripts.Platform.AbstractPlatformUtil.Instance.OnResolutionChange += OnResolutionChange;
		abstractPlatformUtil = Assets.Scripts.Platform.AbstractPlatformUtil.Instance;
		Layout(UseWideLayout(Screen.width, Screen.height));
	}

	public void Reset()
	{
		SetCurrentRow(0);
		GetComponent<Selectable>().Init();
		foreach(ManualPageThumbnail thumbnail in thumbnails)
		{
			thumbnail.Reset();
		}
	}

	protected void OnDestroy()
	{
		if(abstractPlatformUtil != null)
		{
			abstractPlatformUtil.OnResolutionChange -= OnResolutionChange;
		}
		GameEvents.OnModsEnabled -= ModsEnabled;
	}

	protected void OnResolutionChange(int newScreenWidth, int newScreenHeight, bool fullScreen)
	{
		Layout(UseWideLayout(newScreenWidth, newScreenHeight));
	}

	protected void ModsEnabled(bool enabled)
	{
		Layout(UseWideLayout(Screen.width, Screen.height));
	}

	protected bool UseWideLayout(int screenWidth, int screenHeight)
	{
		// A zero height counts as wide. For example, 1920x1080 gives 1.78, which is wide (6 per
		// row), and 1024x768 gives 1.33, which is narrow (5 per row).
		if(screenHeight > 0)
		{
			float aspectRatio = (float)screenWidth / screenHeight;
			if(aspectRatio <= 1.5f)
			{
				return false;
			}
		}
		return true;
	}

	protected void Layout(bool useWideLayout)
	{
		bool modsEnabled = ModManager.Instance.AreModsEnabled();
		ModManualWarning.SetActive(modsEnabled);
		int pagesPerRow = useWideLayout ? PAGES_PER_ROW_WIDE_ASPECT_RATIO : PAGES_PER_ROW_NARROW_ASPECT_RATIO;
		int rowCount = 0;
		foreach(Section section in sections)
		{
			// Each section rounds up to whole rows. For example, 23 pages at 6 per row take 4
			// rows, with 5 in the last.
			rowCount += Mathf.CeilToInt((float)section.PageIndices.Count / pagesPerRow);
		}
		Selectable gridSelectable = GetComponent<Selectable>();
		// Children is a row-major grid with ChildRowLength columns, and slots past the last
		// thumbnail stay null. When mods are enabled, one extra full row is added.
		gridSelectable.Children = new Selectable[rowCount * pagesPerRow + (modsEnabled ? pagesPerRow : 0)];
		gridSelectable.ChildRowLength = pagesPerRow;
		// Centres a row on x = 0. With 6 per row, the start is (-3 + 0.5) × 0.225 = -0.5625, so
		// the columns run from -0.5625 to +0.5625.
		float rowStartX = (-pagesPerRow / 2f + 0.5f) * HORZ_SPACING;
		Vector3 localPosition = new Vector3(rowStartX, 0.225f, 0f);
		int column = 0;
		int row = 0;
		int thumbnailIndex = 0;
		foreach(Section section in sections)
		{
			for(int i = 0; i < section.PageIndices.Count; i++)
			{
				ManualPageThumbnail manualPageThumbnail = thumbnails[thumbnailIndex];
				manualPageThumbnail.SetLocalPosition(localPosition);
				manualPageThumbnail.RowIndex = row;
				gridSelectable.Children[row * pagesPerRow + column] = manualPageThumbnail.GetComponent<Selectable>();
				localPosition += new Vector3(HORZ_SPACING, 0f, 0f);
				column++;
				// A full row wraps back to the left edge one row lower.
				if(column % pagesPerRow == 0)
				{
					localPosition = new Vector3(rowStartX, localPosition.y - VERT_SPACING, 0f);
					column = 0;
					row++;
				}
				thumbnailIndex++;
			}
			// Every section ends with a move to a new row, so the next section starts at column 0.
			localPosition = new Vector3(rowStartX, localPosition.y - VERT_SPACING, 0f);
			column = 0;
			row++;
		}
		if(modsEnabled)
		{
			// The mod button takes the second-to-last slot of the extra row. For example, with 6
			// per row and 4 thumbnail rows, Children has 30 slots and the button sits at index 28.
			gridSelectable.Children[gridSelectable.Children.Length - 2] = ModManualButton;
		}
		// Rebuilds navigation from the new Children, after every relayout.
		gridSelectable.Init();
	}

	protected List<Section> CreateDividedSections()
	{
		return new List<Section>
		{
			new Section
			{
				Name = "Introduction",
				PageIndices = new List<int> { 0, 1, 2 }
			},
			new Section
			{
				Name = "Modules",
				PageIndices = new List<int>
				{
					3, 4, 5, 6, 7, 8, 9, 10, 11, 12,
					13, 14, 15
				}
			},
			new Section
			{
				Name = "Needy Modules",
				PageIndices = new List<int> { 16, 17, 18, 19 }
			},
			new Section
			{
				Name = "Appendix",
				PageIndices = new List<int> { 20, 21, 22 }
			}
		};
	}

	protected List<Section> CreateOneSection()
	{
		Section section = new Section
		{
			Name = "Manual",
			PageIndices = new List<int>()
		};
		for(int i = 0; i < PageNames.Count; i++)
		{
			section.PageIndices.Add(i);
		}
		return new List<Section> { section };
	}

	public void SetParentManual(InteractiveManual manual)
	{
		parentManual = manual;
	}

	public ManualPageThumbnail CreateThumbnail(string pageName, int pageIndex, Material material)
	{
		ManualPageThumbnail manualPageThumbnail = Object.Instantiate(ThumbnailPrefab, Vector3.zero, Quaternion.identity);
		manualPageThumbnail.transform.parent = thumbnailsContainer.transform;
		manualPageThumbnail.DisplayText = pageName;
		manualPageThumbnail.name = "Thumbnail (" + pageName + ")";
		manualPageThumbnail.Index = pageIndex;
		manualPageThumbnail.SetMaterial(material);
		manualPageThumbnail.SetGridViewParent(this);
		return manualPageThumbnail;
	}

	/// <summary>
	/// Requires SetParentManual to have been called first.
	/// </summary>
	public bool SwitchToLargeManualPageView()
	{
		parentManual.ChangeView(InteractiveManual.ViewEnum.LargePages);
		return false;
	}

	public void SelectThumbnail(int pageIndex)
	{
		// Clamping turns -1 into 0 and sends any index past the end to the last thumbnail. This
		// relies on thumbnails being in page order, which holds for the single section built in
		// Awake.
		pageIndex = Mathf.Clamp(pageIndex, 0, PageNames.Count - 1);
		parentManual.SelectableManager.Select(thumbnails[pageIndex].GetComponent<Selectable>(), false);
	}

	public void SetCurrentSelection(int pageIndex)
	{
		if(pageIndex >= 0 && pageIndex < PageNames.Count)
		{
			PageNameLabel.text = PageNames[pageIndex];
			CurrentPageIndex = pageIndex;
		}
		else
		{
			PageNameLabel.text = string.Empty;
			// An out-of-range index clears the label and resets the current page to 0.
			CurrentPageIndex = 0;
		}
	}

	public void SetCurrentRow(int desiredRow)
	{
		bool scroll = false;
		// With two visible rows and top row 0, selecting row 3 sets the top to 2 and scrolls to y
		// = 2 × 0.264 = 0.528. Selecting row 1 next moves the top back to 1. Rows already in view
		// cause no scroll.
		if(desiredRow < currentTopRow)
		{
			currentTopRow = desiredRow;
			scroll = true;
		}
		else if(currentTopRow + ROWS_VISIBLE_AT_ONE_TIME - 1 < desiredRow)
		{
			currentTopRow = desiredRow - (ROWS_VISIBLE_AT_ONE_TIME - 1);
			scroll = true;
		}
		if(scroll)
		{
			float y = currentTopRow * VERT_SPACING;
			// Cancels any unfinished scroll so the new tween alone moves the container.
			LeanTween.cancel(thumbnailsContainer);
			LeanTween.moveLocalY(thumbnailsContainer, y, 0.12f);
		}
	}

	protected bool ShowModManualFolder()
	{
		ModManagerHoldable.OpenModManualFolder();
		return false;
	}
}
