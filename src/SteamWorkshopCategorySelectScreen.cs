/*
 * Menu screen with two ways into the Workshop browser and a way back. Each handler returns false,
 * so SelectableManager takes the press as dealt with and does not go on into children.
 */
using Assets.Scripts.Mods.Screens;

/// <summary>
/// Chooses what the Workshop browser lists: items or collections.
/// </summary>
public class SteamWorkshopCategorySelectScreen : MenuScreen
{
	public Selectable ItemsButton;
	public Selectable CollectionsButton;
	public Selectable BackButton;

	protected override void Awake()
	{
		base.Awake();
		ItemsButton.OnInteract += () => OpenBrowser(false);
		CollectionsButton.OnInteract += () => OpenBrowser(true);
		BackButton.OnInteract += HandleBack;
		// Cancel on any Selectable under the screen, the buttons included, pops the screen just as
		// Back does.
		foreach (Selectable selectable in GetComponentsInChildren<Selectable>())
		{
			selectable.OnCancel += HandleBack;
		}
	}

	public override void SetupSelection()
	{
		base.SetupSelection();
		KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
		KTInputManager.Instance.SelectRootDefault();
	}

	protected bool OpenBrowser(bool showCollections)
	{
		ModManagerScreenManager.Instance.OpenSteamWorkshopBrowserScreen(showCollections);
		return false;
	}

	protected bool HandleBack()
	{
		MenuManager.Instance.PopScreen(null);
		return false;
	}
}
