/*
 * Shows a failed Workshop request's message and result, set through SetData, with Back as its only
 * button; Back or cancel pops this screen.
 */
using TMPro;

/// <summary>
/// Tells the player that a Workshop request failed, and with what result.
/// </summary>
public class ModManagerErrorScreen : MenuScreen
{
	public TextMeshProUGUI ErrorText;
	public TextMeshProUGUI ResultText;
	public Selectable BackButton;

	protected override void Awake()
	{
		base.Awake();
		BackButton.OnInteract += HandleBack;
		BackButton.OnCancel += HandleBack;
	}

	public void SetData(string errorMessage, string resultText)
	{
		ErrorText.text = errorMessage;
		ResultText.text = resultText;
	}

	public override void SetupSelection()
	{
		base.SetupSelection();
		// Navigation starts at the root Selectable, whose one child, Back, is set by
		// ModScreenLayouts.Grid.
		KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
		KTInputManager.Instance.SelectRootDefault();
	}

	protected bool HandleBack()
	{
		MenuManager.Instance.PopScreen(null);
		return false;
	}
}
