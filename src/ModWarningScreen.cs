/*
 * Shows the mod warning before mods are used, choosing a Steam or non-Steam text by the active
 * service. Accepting calls ModManager.EnableMods and moves on to the mod manager loading screen.
 * Declining, or cancelling on any child Selectable, calls ModManager.DisableMods, releases
 * selection, and leaves to the setup state.
 */
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using UnityEngine;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Steam;
using TMPro;

/// <summary>
/// Page shown when the mod manager is first entered. Has warnings about subscribing to mods from the Steam Workshop, and that mods can
/// execute code with the same permissions as the game and can affect game performance.
/// </summary>
public class ModWarningScreen : MenuScreen
{
    /// <summary>
    /// The \r\n pairs are hard line breaks laid out for the description text box.
    /// </summary>
    protected string steamDescription = 
        "Mods are modifications to the game that are not created by the game's developers.\r\n\r\n" + 
        "Mods and their descriptions on the Steam Workshop\r\n may contain content that some players could find objectionable.\r\n\r\n" + 
        "Mods can execute code with the same permissions as the game and can\r\naffect game performance or potentially even harm your computer.\r\n\r\n"+
        "Use at your own risk.";

    protected string nonSteamDescription =
        "Mods are modifications to the game that are not created by the game's developers.\r\n\r\n" +
        "Mods may contain content that some players find objectionable.\r\n\r\n" +
        "Mods can execute code with the same permissions as the game and can\r\naffect game performance or potentially even harm your computer.\r\n\r\n" +
        "Use at your own risk.";


    public Selectable EnableModsButton;
    public Selectable DisableModsButton;

    public TextMeshPro DescriptionText;

    protected override void Awake()
    {
        base.Awake();

        EnableModsButton.OnInteract += EnableMods;

        DisableModsButton.OnInteract += DisableMods;

        // Each child Selectable's cancel is wired to DisableMods, so backing out of this screen
        // declines mods in the same way as the disable button.
        foreach (Selectable selectable in GetComponentsInChildren<Selectable>())
        {
            selectable.OnCancel += DisableMods;
        }

        // Only the Steam service gets the text that mentions the Steam Workshop.
        if( AbstractServices.Instance is ServicesSteam )
        {
            DescriptionText.text = steamDescription;
        }
        else
        {
            DescriptionText.text = nonSteamDescription;
        }
    }

    public override void SetupSelection()
    {
        base.SetupSelection();

        KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
        KTInputManager.Instance.SelectRootDefault();
    }

    public override void ReleaseSelection()
    {
        base.ReleaseSelection();

        KTInputManager.Instance.RootSelectable = null;
    }

    protected bool EnableMods()
    {
        logger.Info("EnableMods");

        // Mods are enabled before the loading screen opens, so loading sees the enabled state.
        ModManager.Instance.EnableMods();

        ModManagerScreenManager.Instance.OpenModManagerLoadingScreen();

        return false;
    }

    protected bool DisableMods()
    {
        logger.Info("DisableMods");

        ModManager.Instance.DisableMods();

        ReleaseSelection();
        // Selection is released before leaving; the exit to the setup state is passed as the
        // callback that LeaveScreen takes.
        LeaveScreen(SceneManager.Instance.ModManagerState.ExitToSetupState, true );

        return false;
    }
}
