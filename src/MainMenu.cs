/*
 * Runs the main menu screen. Start hides every menu parent, polls the coin label every 0.25 s and
 * runs CheckMenuSystem, which waits for ShowMainMenu and a Facebook check before clearing
 * LastMenu/LastLayer. ShowMainMenu uses the same pattern as the other menus: tint in, enlarge and
 * refresh translators, shrink, tint out, punch in. It then shows at most one popup or an
 * interstitial. When a tutorial was started from settings, it posts "ShowSettingMenu" and stops
 * early instead. HideMainMenu punches the objects out, deactivates the parent and stops this
 * component's coroutines. OpenStoreButtonMainMenu uses it before posting "OpenStoreButton".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static MainMenu ins;
    public TextMesh MainMenuCoins;
    public List<GameObject> MenusParents;
    public GameObject ReplyKitVideo;
    public GameObject MainMenuParentObj;
    GarviZoTranslator.TextTranslator[] MainMenuTTrans;
    public List<GameObject> PumpInOutObjects;

    public GameObject Multiplayer;

    public SpriteRenderer ExtremeModeIcon;
    public Sprite ExtremeRegularIcon;
    public Sprite ExtremeLockIcon;
    public Transform Extreme;
    public Transform Classic;
    public Vector2 ModePos;

    public GameObject FBLikeGroup;
    public GameObject FBRewardGroup;
    public Transform FBLikeThumb;
    public TextMesh FBLikeReward;
    public Vector2 FBYPos;

    public GameObject TwitterRewardGroup;
    public GameObject TwitterRewardGroup1;
    public Transform TwitterBird;
    public Transform TwitterBird1;
    public TextMesh TwitterReward;
    public TextMesh TwitterReward1;
    public Vector2 TwitterYPos;

    public bool isShowed = false;

    DateTime lastMenuAdShown;

    void Awake()
    {
        NotificationCentre.Me.AddObserver(this, "ShowMainMenu");
        NotificationCentre.Me.AddObserver(this, "HideMainMenu");
        NotificationCentre.Me.AddObserver(this, "CheckMenuSystem");
        NotificationCentre.Me.AddObserver(this, "CheckMenuSystem");
        NotificationCentre.Me.AddObserver(this, "SetExtremeLockIcon");
        NotificationCentre.Me.AddObserver(this, "OpenStoreButtonMainMenu");
        ins = this;
        GUtility.Me.FakeTint.SetColor(GUtility.Me.EMode[0].CmnMenuBGColor, 0f);
        GUtility.Me.BlockingTint.SetColor(GUtility.Me.EMode[0].CmnMenuBGColor, 0f);
    }

    public void OpenStoreButtonMainMenu(ButtonEventArgs args)
    {
        // This halts any ShowMainMenu still running on this component before hiding starts.
        StopAllCoroutines();
        StartCoroutine(HideMainMenu());
        NotificationCentre.Me.PostNotification(new global::IxlaVel.Gaming.Engine.Notifications.Notification(this, "OpenStoreButton", new ButtonEventArgs()));
    }

    IEnumerator Start()
    {
        PluginManager.SetGameState(PMGameState.main_menu);
        foreach (GameObject go in MenusParents)
        {
            go.SetActive(false);
        }
        // The coin label is refreshed by polling every 0.25 s rather than on change.
        InvokeRepeating("UpdateCoins", 0f, 0.25f);

        GUtility.Me.UpdateReplyKitTick();
        GUtility.Me.UpdateReplyKitIndicator();
        GUtility.Me.CacheAdVariants();
        GUtility.Me.CheckFBIDnName();
        
        yield return StartCoroutine(CheckMenuSystem());
    }

    /// <summary>
    /// Static, so it keeps its value across scene loads; only the first ShowMainMenu of the app's
    /// run waits the extra 0.5 s.
    /// </summary>
    static bool isMainMenuFirstTime = true;
    IEnumerator CheckMenuSystem()
    {
        GUtility.Me.IsBotPlay = false;
        BGSound.Me.AudioPlayBG(0);

        yield return StartCoroutine(ShowMainMenu());
        yield return StartCoroutine(FBService.Me.CheckFB());
        GUtility.Me.LastMenu = "";
        GUtility.Me.LastLayer = "";
        GUtility.Me.HideProgessDialog();
        GUtility.Me.GameStatus = GamePlayState.MainMenu;
    }

    void UpdateCoins()
    {
        // TextMesh rich text colours the plus sign green ahead of the coin count.
        MainMenuCoins.text = "<color=#23B72D>+</color>" + GUtility.Me.PProgress.Coins;
    }

    public IEnumerator ShowMainMenu()
    {
        FPSManager.Reset();
        ZENVINIAHandler.HideAllScreens();
        global::IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "MainMenu";
        InputHandler.inputsEnabled = true;
        GUtility.Me.CurMenu = Menus.MainMenu;
        GUtility.Me.FadeInFakeTint(0.05f);

        // SettingMenu.ReplayTutorial sets this flag. The menu parent stays inactive, settings open
        // instead, and the flag is cleared so this happens once.
        if (GUtility.Me.IsTutorailFromOption)
        {
            NotificationCentre.Me.PostNotification(new global::IxlaVel.Gaming.Engine.Notifications.Notification(this, "ShowSettingMenu", new ButtonEventArgs()));
            GUtility.Me.IsTutorailFromOption = false;
            yield break;
        }

        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(global::IxlaVel.Gaming.Engine.GameEngine.Wait(0.1f));



        PluginManager.HideBanner();
        if (isMainMenuFirstTime)
        {
            yield return StartCoroutine(global::IxlaVel.Gaming.Engine.GameEngine.Wait(0.5f));
            lastMenuAdShown = DateTime.UtcNow;
        }
        isMainMenuFirstTime = false;

        SetExtremeLockIcon();

        ReplyKitVideo.SetActive(false);

        GUtility.Me.ScaleObjTo_1_1_1_forLang(PumpInOutObjects);

        MainMenuParentObj.SetActive(true);

        // The parent is active at this point, so GetComponentsInChildren finds the translators
        // under it.
        MainMenuTTrans = MainMenuParentObj.transform.GetComponentsInChildren<GarviZoTranslator.TextTranslator>();
        foreach (GarviZoTranslator.TextTranslator tt in MainMenuTTrans)
        {
            tt.Refresh();
        }

        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(global::IxlaVel.Gaming.Engine.GameEngine.Wait(0.1f));

        if (ModeManager.Me != null && GUtility.Me != null)
        {
            // Extreme mode unlocking is checked against the best score of Modes[0].
            ModeManager.Me.UnlockExtremeMode(GUtility.Me.PProgress.Modes[0].BestScore);
        }
        if (ModeChooser.instance != null)
        {
            ModeChooser.instance.UpdateLocks();
        }

        GUtility.Me.ScaleObjTo_0_0_1_forLang(PumpInOutObjects);
        GUtility.Me.FadeOutFakeTint(0.05f);
        yield return StartCoroutine(global::IxlaVel.Gaming.Engine.GameEngine.Wait(0.09f));

        // With a custom popup open, the layer is left to the popup and "MainMenu" is recorded in
        // ShowMsgLastLayer; this check is repeated after the punch-in.
        if (GUtility.Me.IsCustPopupOn)
        {
            GUtility.Me.ShowMsgLastLayer = "MainMenu";
        }
        else
        {
            global::IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "MainMenu";
        }
        yield return StartCoroutine(GUtility.Me.PunchInObjects(PumpInOutObjects, true));

        if (GUtility.Me.IsCustPopupOn)
        {
            GUtility.Me.ShowMsgLastLayer = "MainMenu";
        }
        else
        {
            global::IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "MainMenu";
        }

        WeeklyBrawlPopup.Me.MainMenuPageOpen();

        GUtility.Me.OnScreenChange("MainMenu", "Open");
        PluginManager.HideBanner();
        // The block below shows at most one thing per opening, in priority order: the reward
        // popup, the weekly brawl popup, the extreme mode popup, then the rate-me popup. An
        // interstitial is shown only when none of them asks to appear.
        PluginManager.LogEvent("show_main_menu");

        // Popup Show Block Start
        if (RewardPopup.Me.ShouldShowPopup())
        {
            RewardPopup.Me.ShowScreen("");
        }
        else if (WeeklyBrawlPopup.Me.ShouldShowPopup())
        {
            WeeklyBrawlPopup.Me.TryShowOpen();
        }
        else if (ExtremeModePopup.Me.ShouldShowPopup())
        {
            ExtremeModePopup.Me.ShowScreen("");
        }
        else if (RateMePopup.Me.ShouldShowPopup())
        {
            RateMePopup.Me.ShowScreen("");
        }
        else
        {
            GUtility.Me.ShowInterstitial();
        }
        // Popup Show Block End

        isShowed = true;

        ZENVINIAHandler.HideAllScreens();

        if (PluginManager.IsPluginManagerReady)
        {
            PluginManager.ClearReceivedLocalNotifications();
        }
        FPSManager.Reset();
    }

    public IEnumerator HideMainMenu()
    {
        // The punch-out is started without waiting; the fixed 0.2 s wait is what delays
        // deactivation, and OnScreenChange fires at once.
        StartCoroutine(GUtility.Me.PunchOutObjects(PumpInOutObjects, 0f, 0.1f, 0f));
        GUtility.Me.OnScreenChange("MainMenu", "Closed");
        yield return StartCoroutine(global::IxlaVel.Gaming.Engine.GameEngine.Wait(0.2f));

        MainMenuParentObj.SetActive(false);

        GUtility.Me.ScaleObjTo_0_0_1_forLang(PumpInOutObjects);
        if (BackButtonManager.Instance != null)
        {
            BackButtonManager.Instance.LockFree();
        }
        isShowed = false;
        // This ends every coroutine started on this component, including the punch-out and any
        // running ShowMainMenu.
        StopAllCoroutines();
    }

    public void SetExtremeLockIcon()
    {
        // The icon follows the static unlock flag, so it needs calling again after the flag
        // changes.
        ExtremeModeIcon.sprite = ModeManager.IsExtremeModeUnlocked ? ExtremeRegularIcon : ExtremeLockIcon;
    }
}
