/*
 * Routes the mod manager's menus through one lazily created shared instance, turning each request
 * into a MenuManager screen transition. Screens that need data are loaded first, given their data,
 * and only then transitioned to. Local mods open their detail screen at once. Steam Workshop mods
 * first request details asynchronously, and currentModDetailRequest records the latest wanted mod
 * so that late or superseded callbacks are dropped. Failures and null inputs go to the error
 * screen, which shows a message and the Steam result as text.
 */
using Assets.Scripts.Mods;
using log4net;
using Steamworks;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Mods.Screens
{
    public class ModManagerScreenManager
    {
        /// <summary>
        /// Holds the shared instance; it is created on the first read of Instance and reused after
        /// that.
        /// </summary>
        private static ModManagerScreenManager instance;

        private static ILog logger = LogManager.GetLogger(typeof(ModManagerScreenManager));

        /// <summary>
        /// The Workshop mod whose details were last requested and are still awaited, or null. The
        /// detail callback compares against it to drop stale replies.
        /// </summary>
        protected ModInfo currentModDetailRequest;

        public static ModManagerScreenManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ModManagerScreenManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Dropping the pending request makes a reply that is still in flight get logged and
        /// ignored instead of changing screens.
        /// </summary>
        public void ClearModDetailRequest()
        {
            currentModDetailRequest = null;
        }

        /// <summary>
        /// When canSkipWarning is false the warning screen is shown first, and its enable button
        /// leads on to the same loading screen.
        /// </summary>
        public void OpenInitialScreen(bool canSkipWarning)
        {
            if( canSkipWarning )
            {
                MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModManagerLoadingScreen, MenuManager.TransitionType.Swap, null);
            }
            else
            {
                MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModWarningScreen, MenuManager.TransitionType.Swap, null);
            }
        }

        public void OpenModManagerLoadingScreen()
        {
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModManagerLoadingScreen, MenuManager.TransitionType.Swap, null);
        }

        /// <summary>
        /// Open the screen that explains how to manually install mods
        /// </summary>
        public void OpenModManualInstructionScreen()
        {
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModManagerManualInstructionScreen, MenuManager.TransitionType.Swap, null);
        }

        /// <summary>
        /// Open the Main Menu screen for the Mod Manager
        /// </summary>
        public void OpenMainMenuScreen()
        {
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModManagerMainMenu, MenuManager.TransitionType.Swap, null);
        }

        /// <summary>
        /// A source value other than Local or SteamWorkshop matches no case, so nothing opens.
        /// </summary>
        public void OpenModDetailScreen( ModInfo modInfo )
        {
            switch(modInfo.ModSource)
            {
                case ModInfo.ModSourceEnum.Local:
                {
                    TransitionToModDetailScreen(modInfo);
                }
                break;

                case ModInfo.ModSourceEnum.SteamWorkshop:
                {
                    // If a request for this same mod is still pending, repeated calls (such as
                    // double clicks) start no new request.
                    if( currentModDetailRequest != modInfo )
                    {
                        // Items with child items get their cached entry invalidated by published
                        // file ID before the new details request is made.
                        if( modInfo.SteamInfo.ChildItems.Count > 0 )
                        {
                            SteamWorkshopRequestManager.Instance.InvalidateCache(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID));
                        }

                        // Set before the request starts so the callback can tell whether its reply
                        // is still the one wanted.
                        currentModDetailRequest = modInfo;
                        SteamWorkshopRequestManager.Instance.RequestModDetails(modInfo.SteamInfo.PublishedFileID, HandleRequestModDetailsFromSteamWorkshop);
                    }
                }
                break;
            }
        }

        protected void TransitionToModDetailScreen( ModInfo modInfo )
        {
            // The screen is loaded and given its data before the transition, so it has the mod's
            // data when it appears.
            ModDetailScreen detailScreen = MenuManager.Instance.LoadScreen( MenuManager.ScreenType.ModDetail ) as ModDetailScreen;
            detailScreen.SetData(modInfo);

            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModDetail, MenuManager.TransitionType.PushAndReplace, null);

            // Cleared here rather than when request starts to let SteamUGC object resolve properly before allowing a new request to clear the current value
            currentModDetailRequest = null;
        }

        /// <summary>
        /// The checks run in order. A cleared request is ignored first, then a reply for a
        /// different file ID. For example, the user asks for mod A and then mod B; A's reply
        /// carries A's ID, which differs from B's, so it is skipped. B's later reply transitions
        /// only if the result is OK and the info is non-null.
        /// </summary>
        protected void HandleRequestModDetailsFromSteamWorkshop( EResult result, ModInfo modInfo )
        {
            if( currentModDetailRequest == null )
            {
                logger.DebugFormat("Received mod details for {0}, but request to view details has since been cleared. Ignoring screen transition.", modInfo != null ? modInfo.SteamInfo.PublishedFileID.ToString() : "null");
            }
            else if(modInfo != null && modInfo.SteamInfo.PublishedFileID != currentModDetailRequest.SteamInfo.PublishedFileID)
            {
                logger.DebugFormat("Received mod details for {0}, but a more recent request was made to view different details ({1}). Ignoring screen transition.", modInfo.SteamInfo.PublishedFileID, currentModDetailRequest.SteamInfo.PublishedFileID);
            }
            else if( modInfo != null && result == EResult.k_EResultOK )
            {
                TransitionToModDetailScreen(modInfo);
            }
            else
            {
                // Reached when the result is not OK or modInfo is null while a request is pending.
                OpenErrorScreen( SteamWorkshopUtil.ERROR_TEXT, result );
            }
        }

        /// <summary>
        /// Open the "Select Steam Workshop Category" screen
        /// </summary>
        public void OpenSteamWorkshopCategorySelectScreen()
        {
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.SteamWorkshopCategorySelect, MenuManager.TransitionType.PushAndReplace, null);
        }

        /// <summary>
        /// Open the Steam Workshop browser screen
        /// </summary>
        public void OpenSteamWorkshopBrowserScreen(bool showCollections)
        {
            // Configured with showCollections before the transition so the browser opens in the
            // requested mode.
            SteamWorkshopBrowserScreen screen = MenuManager.Instance.LoadScreen(MenuManager.ScreenType.SteamWorkshopBrowser) as SteamWorkshopBrowserScreen;
            screen.Configure(showCollections);
            
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.SteamWorkshopBrowser, MenuManager.TransitionType.PushAndReplace, null);
        }

        /// <summary>
        /// Open the "Manage Installed Mods" screen
        /// </summary>
        public void OpenManageInstalledModsScreen()
        {
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ManageInstalledMods, MenuManager.TransitionType.PushAndReplace, null);
        }

        /// <summary>
        /// Open the Mod Loading screen and return to the current game. Usually used after the player is done configuring mods.
        /// </summary>
        public void OpenModLoadingScreenAndReturnToGame()
        {
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModLoadingScreen, MenuManager.TransitionType.PushAndReplace, null);
        }

        /// <summary>
        /// A null modInfo opens the error screen with a generic failure result instead.
        /// </summary>
        public void OpenSteamWorkshopChildItemsPopup(ModInfo modInfo)
        {
            if( modInfo != null )
            {
                SteamWorkshopChildItemsPopup screen = MenuManager.Instance.LoadScreen(MenuManager.ScreenType.SteamWorkshopChildItemsPopup) as SteamWorkshopChildItemsPopup;
                screen.SetData(modInfo);

                MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.SteamWorkshopChildItemsPopup, MenuManager.TransitionType.PushAndReplace, null);
            }
            else
            {
                OpenErrorScreen(SteamWorkshopUtil.ERROR_TEXT, EResult.k_EResultFail);
            }
        }

        public void OpenErrorScreen(string errorMessage, EResult result )
        {
            ModManagerErrorScreen screen = MenuManager.Instance.LoadScreen(MenuManager.ScreenType.ModManagerErrorScreen) as ModManagerErrorScreen;
            // The raw EResult is turned into readable text by SteamWorkshopUtil.EResultToString
            // for display next to the message.
            screen.SetData(errorMessage, SteamWorkshopUtil.EResultToString(result));

            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModManagerErrorScreen, MenuManager.TransitionType.PushAndReplace, null);
        }
    }
}
