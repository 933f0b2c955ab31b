/*
 * Shows the mod manager's main menu, with buttons for the Steam Workshop, managing installed mods,
 * and returning to the game. Each button opens its screen through ModManagerScreenManager.
 * Highlighting a button shows its description text. The Workshop button is shown, and put in the
 * navigation list, only when the Steam service is active and Steam has initialized. That decision
 * is made once in Awake and read again in SetupSelection. While Steam is available, Update checks
 * every frame how many subscribed Workshop mods are still downloading or not yet installed.
 */
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Steam;
using log4net;
using Steamworks;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Main Mod Menu. Allows user to open the Steam Workshop screen or the "Manage Installed Mods" screen
/// </summary>
public class ModManagerMainMenuScreen : MenuScreen
{
    /// <summary>
    /// Texts shown in the description box while the matching button is highlighted.
    /// </summary>
    protected string WorkshopDescription = "Find and download mods created by the Steam community.";
    protected string ManageModsDescription = "View installed mods and quickly enable or disable them.";
    protected string CloseModManagerDescription = "Apply all mod changes and return to the game. All enabled mods will be loaded.";

    public Selectable SteamWorkshopBrowserButton;
    public Selectable ManageModsButton;
    public Selectable ReturnToGameButton;

    public GameObject DescriptionBox;
    public TextMeshProUGUI DescriptionText;

    protected Selectable selectable;

    /// <summary>
    /// Decided once in Awake; SetupSelection reads it to leave the hidden button out of navigation.
    /// </summary>
    protected bool showSteamWorkshopButton = false;

    public TextMeshProUGUI DownloadingStatus;

    protected override void Awake()
    {
        base.Awake();

        selectable = GetComponent<Selectable>();

        SteamWorkshopBrowserButton.OnInteract += HandleSteamWorkshop;
        SteamWorkshopBrowserButton.OnHighlight += () => { ShowDescriptionText(WorkshopDescription); };

        ManageModsButton.OnInteract += HandleManageMods;
        ManageModsButton.OnHighlight += () => { ShowDescriptionText(ManageModsDescription); };

        ReturnToGameButton.OnInteract += HandleReturnToGame;
        ReturnToGameButton.OnHighlight += () => { ShowDescriptionText(CloseModManagerDescription); };

        // The button appears only with the Steam service and an initialized SteamManager; any
        // other service hides it.
        if (AbstractServices.Instance is ServicesSteam)
        {
            showSteamWorkshopButton = SteamManager.Initialized;
        }
        else
        {
            showSteamWorkshopButton = false;
        }

        SteamWorkshopBrowserButton.gameObject.SetActive( showSteamWorkshopButton );
    }

    public override void SetupSelection()
    {
        base.SetupSelection();

        // The order of this list is the order of the children given to the root Selectable. Adding
        // the Workshop button only when it is shown keeps an inactive button out of it.
        List<Selectable> selectables = new List<Selectable>();

        if( showSteamWorkshopButton )
        {
            selectables.Add(SteamWorkshopBrowserButton);
        }
        selectables.Add(ManageModsButton);
        selectables.Add(ReturnToGameButton);

        selectable.Children = selectables.ToArray();
        selectable.Init();

        // Makes this screen's Selectable the input root and selects its default child;
        // ReleaseSelection clears the root again.
        KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
        KTInputManager.Instance.SelectRootDefault();
    }

    public override void ReleaseSelection()
    {
        base.ReleaseSelection();

        KTInputManager.Instance.RootSelectable = null;
    }

    protected bool HandleSteamWorkshop()
    {
        logger.Info( "HandleSteamWorkshop" );

        ModManagerScreenManager.Instance.OpenSteamWorkshopCategorySelectScreen();

        return false;
    }

    protected bool HandleManageMods()
    {
        logger.Info( "HandleManageMods" );

        ModManagerScreenManager.Instance.OpenManageInstalledModsScreen();

        return false;
    }

    protected bool HandleReturnToGame()
    {
        logger.Info( "HandleReturnToGame" );

        // Selection is released before leaving so the input manager no longer points at this
        // screen.
        ReleaseSelection();

        ModManagerScreenManager.Instance.OpenModLoadingScreenAndReturnToGame();

        return false;
    }

    protected void ShowDescriptionText( string text )
    {
        // Null or empty text hides the box; any other text shows it.
        DescriptionBox.SetActive( !string.IsNullOrEmpty( text ) );
        DescriptionText.text = text;
    }

    protected override void Update()
    {
        base.Update();

        // Checked again every frame, so the status appears or hides as soon as Steam's state
        // changes.
        if( AbstractServices.Instance is ServicesSteam && SteamManager.Initialized )
        {
            int downloadCount = 0;
            foreach( ModInfo info in AbstractServices.Instance.GetSubscribedMods() )
            {
                if (info != null && info.ModSource == ModInfo.ModSourceEnum.SteamWorkshop)
                {
                    // GetItemState returns bit flags, so each state is tested with a mask.
                    EItemState state = (EItemState)SteamUGC.GetItemState(new PublishedFileId_t(info.SteamInfo.PublishedFileID));

                    // An item counts if it is downloading, queued to download, or lacks the
                    // installed flag.
                    if( (state & EItemState.k_EItemStateDownloading) == EItemState.k_EItemStateDownloading ||
                        (state & EItemState.k_EItemStateDownloadPending) == EItemState.k_EItemStateDownloadPending ||
                        (state & EItemState.k_EItemStateInstalled) != EItemState.k_EItemStateInstalled)
                    {
                        downloadCount++;
                    }
                }
            }

            if( downloadCount > 0 )
            {
                DownloadingStatus.gameObject.SetActive(true);
                // With downloadCount 1 this reads "1 mod download is pending or in progress.";
                // with 3 it reads "3 mod downloads are pending or in progress."
                DownloadingStatus.text = string.Format( "{0} mod download{1} pending or in progress.", downloadCount, downloadCount == 1 ? " is" : "s are" );
            }
            else
            {
                DownloadingStatus.gameObject.SetActive(false);
            }
        }
    }
}
