using UnityEngine;

/// <summary>
/// Explains how to install mods manually
/// </summary>
public class ModManagerManualInstructionScreen : MenuScreen
{
    public Selectable OpenManualFolderButton;
    public Selectable ContinueButton;

    protected Selectable selectable;

    /// <summary>
    /// Whether this screen has been shown at least once before in this session or not. This causes it to appear when the user enters 
    /// the Mod Manager main menu in a normal fashion, but not when returning from the Steam Workshop screen or Manage Installed mods
    /// screens more than once.
    /// </summary>
    public static bool HasShownOnce = false;

    protected override void Awake()
    {
        base.Awake();

        selectable = GetComponent<Selectable>();

        OpenManualFolderButton.OnInteract += HandleOpenManualFolder;
        ContinueButton.OnInteract += HandleContinue;
    }

    public override void SetupSelection()
    {
        base.SetupSelection();

        // The array order sets the navigation order between the two buttons.
        selectable.Children = new Selectable[] { OpenManualFolderButton, ContinueButton };
        selectable.Init();

        KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
        KTInputManager.Instance.SelectRootDefault();
    }

    public override void EnterScreenComplete()
    {
        base.EnterScreenComplete();

        // This is set once entering has completed. It is static and never reset here, so it stays
        // true for the rest of the session.
        HasShownOnce = true;
    }

    protected bool HandleOpenManualFolder()
    {
        ModManagerHoldable.OpenModManualFolder();

        return false;
    }

    public override void ReleaseSelection()
    {
        base.ReleaseSelection();

        KTInputManager.Instance.RootSelectable = null;
    }

    protected bool HandleContinue()
    {
        // Input is released before handing control back to the setup state.
        ReleaseSelection();

        SceneManager.Instance.ModManagerState.ReturnToSetupState();

        return false;
    }
}
