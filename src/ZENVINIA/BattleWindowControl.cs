/*
 * Drives the battles window. On show it draws the cached PlayerProfile.currentBattles, or a
 * start-new-battle popup when there are none, and asks the server for fresh battles. Init
 * subscribes UpdateBattles to Client.GotBattlesInfo, so each server reply redraws the window and
 * restarts a real-time autorefresh coroutine. When that countdown ends, RefreshBattleScreen
 * requests battles again, and that reply restarts the countdown. Returning from the background
 * also triggers a refresh.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZENVINIA {
public class BattleWindowControl : WindowControl
{
    private BattleWindowView battleWindowView;

    /// <summary>
    /// True while the battle list is on screen and false while the start-new-battle popup replaces
    /// it; BackButton uses it to choose between returning to the list and closing.
    /// </summary>
    private bool areBattlesShown = false;

    public void Show()
    {
        // Init comes first so the view reference and event subscriptions exist before
        // UpdateBattles draws anything.
        Init();
        
        if (!base.Show())
            return;

        // Draws the cached battles at once; the request below replaces them when GotBattlesInfo
        // fires.
        UpdateBattles();

        Client.Instance.RefreshBattlesRequest();
    }

    public void Init()
    {
        if (isInitialized)
            return;

        base.Init();
        
        battleWindowView = gameObject.GetComponent<BattleWindowView>();

        Client.Instance.GotBattlesInfo += UpdateBattles;

        PluginManager.BackFromBackgroundEvent += BackFromBackground;

        isInitialized = true;
    }

    void Awake()
    {
        StartAutorefreshBattlesTimer();
    }

    void OnDestroy()
    {
        Client.Instance.GotBattlesInfo -= UpdateBattles;
        PluginManager.BackFromBackgroundEvent -= BackFromBackground;
    }

    public void UpdateBattles()
    {
        // While the window is unregistered the reply is ignored, and the autorefresh countdown is
        // not restarted either.
        if (!isRegistered)
            return;
        
        if (PlayerProfile.currentBattles != null && PlayerProfile.currentBattles.Length > 0)
        {
            battleWindowView.UpdateBattles(PlayerProfile.currentBattles);
            areBattlesShown = true;
        }
        else
            ShowStartNewBattlePopup();
        
        // Each redraw restarts the countdown, so an automatic refresh comes timeToAutoRefresh
        // seconds after the latest battle data rather than on a fixed schedule.
        StartAutorefreshBattlesTimer();
    }

    public void ShowStartNewBattlePopup()
    {
        areBattlesShown = false;
        battleWindowView.ShowStartNewBattlePopup();
    }

    public void StartNewBattleButton()
    {
        ShowStartNewBattlePopup();
    }

    public void StartBattleFriendButton()
    {
    }

    public void StartBattleRandomButton()
    {
        Client.Instance.PlayRandomBattleRequest();
        Hide();
    }

    public void StartBattleInviteButton()
    {
    }

    public void BackButton()
    {
        // From the new-battle popup, Back returns to the battle list, or shows the popup again if
        // there are still no battles; from the list it closes the window.
        if (!areBattlesShown)
            UpdateBattles();
        else
            Hide();
    }
    
    public void CancelBattleClicked(Battle battle)
    {
        if (!MultiplayerState.touchesEnabled)
            return;
        
        // While multiplayer is blocked, a connection-error popup appears instead, and nothing is
        // tracked or cancelled.
        if (MultiplayerState.multiplayerBlocked)
        {
            ZENVINIASingleton<ScreenControl>.Instance.popupWindowControl.Show("Internet connection unavailable. Check your connection.",
                                                                           ZENVINIAManager.Instance.LoadingPopupOkButton,
                                                                           ZENVINIAManager.Instance.LoadingPopupBackButton,
                                                                           "Retry",
                                                                           "CloseMP");
            return;
        }
        
        ZENVINIAHandler.OnTracking(ZENVINIATrackingType.CancelBattle);
        // The cancel request is sent only if the player confirms.
        ZENVINIASingleton<ScreenControl>.Instance.popupWindowControl.AskForConfirmation("CancelBattle", () => Client.Instance.CancelBattleRequest(battle));
    }

    public void RefreshBattles(bool shouldHideUpdatingBattlesWindow = false)
    {
        // Does nothing unless the player is logged in, player data is set, the client is connected
        // and multiplayer is not blocked. The loading overlay is skipped when the caller asks for
        // that.
        if (ZENVINIAHandler.IsLoggedIn() && Client.Instance.playerDataSet && Client.Instance.connectedToServer && !MultiplayerState.multiplayerBlocked)
        {
            ZENVINIAManager.Instance.zenviniaScreen.HideBattlePanels();

            if (!shouldHideUpdatingBattlesWindow)
                ZENVINIASingleton<ScreenControl>.Instance.loadingWindowControl.Show("UpdatingBattles", "UPDATING BATTLES...");
            else
                shouldHideUpdatingBattlesWindow = false;

            Client.Instance.RefreshBattlesRequest();
        }
    }
    
    private float lastRefreshTime = 0.0f;
    private int refreshCounter = 0;

    public void RefreshBattleScreen()
    {
        ZENVINIAManager.Instance.CheckReward();
        if (PluginManager.IsFacebookLoggedIn())
        {
            // refreshCounter starts at 0, so the first call fetches friends and photos and leaves
            // the counter at 1. Calls two to five see 1 to 4 and do plain battle refreshes, and
            // the sixth call sees 5 and fetches friends again. A gap of more than 60 real seconds
            // since the previous call also forces the friends fetch.
            if (refreshCounter % 5 == 0 
                || Time.realtimeSinceStartup - lastRefreshTime > 60)
            {
                refreshCounter = 0;
                ZENVINIASingleton<ScreenControl>.Instance.loadingWindowControl.Show("UpdatingBattles", "UPDATING BATTLES...");
                ZENVINIAManager.Instance.fbHandler.GetFriendsListAndPhotos();
            }
            else
            {
                RefreshBattles();
            }
        }
        else
        {
            RefreshBattles();
        }

        // Updated on every path, including when Facebook is not logged in.
        lastRefreshTime = Time.realtimeSinceStartup;
        refreshCounter++;
    }

    void StartAutorefreshBattlesTimer()
    {
        // Stopping first keeps at most one countdown running; both calls name the coroutine by
        // string, because Unity only stops a coroutine started by name when it is stopped by name.
        StopAutorefreshBattlesTimer();

        // A zero or negative setting turns autorefresh off.
        if (MultiplayerSettings.timeToAutoRefresh <= 0)
            return;

        StartCoroutine("AutorefreshBattlesCoroutine");
    }

    void StopAutorefreshBattlesTimer()
    {
        StopCoroutine("AutorefreshBattlesCoroutine");
    }

    System.Collections.IEnumerator AutorefreshBattlesCoroutine()
    {
        // Runs once per start; the next countdown begins only when UpdateBattles runs again.
        yield return WaitForSecondsRealTime.Wait(MultiplayerSettings.timeToAutoRefresh);

        RefreshBattleScreen();
    }

    public void BackFromBackground()
    {
        RefreshBattles(false);
    }

}

}
