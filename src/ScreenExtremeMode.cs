/*
 * A popup that offers to unlock extreme mode for coins or a video, or lets the player decline. In
 * Start it observes five notifications, each handled by the method of the same name, and it
 * removes the same five in OnDestroy. ShowScreen records where to return and runs ShowScreenCoro,
 * which builds the content, scales it in, then takes the "UnlockExtreme" layer. Decline, coin
 * purchase and watched video each send the game back to the layer held in layerToExit. Those exit
 * paths also refresh ModeChooser locks, and the purchase and video paths start extreme mode. Coin
 * text is refreshed every 0.25 s while the component lives.
 */
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Engine.Notifications;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenExtremeMode : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it holds the most recently awakened instance and is null before any
    /// Awake has run.
    /// </summary>
    public static ScreenExtremeMode Me = null;
    public GameObject videoButton;
    public GarviZoTranslator.TextTranslator titleGT;
    public GarviZoTranslator.TextTranslator messageGT;
    public GarviZoTranslator.TextTranslator unlock1GT;
    public GarviZoTranslator.TextTranslator unlock2GT;
    public GarviZoTranslator.TextTranslator noThanksGT;
    public TextMesh coinsTM;
    public TextMesh unlockCoinsTM;
    public GameObject content;
    [HideInInspector]
    public bool isShowed;
    public static bool isScreenExtremeModeActivated;
    /// <summary>
    /// The exit handlers recognise only "MainMenu", "Game Play" and "Game Over"; any other value
    /// leaves GameEngine.CurrentLayer as it was.
    /// </summary>
    public string layerToExit = "MainMenu";
    private void Awake()
    {
        Me = this;
    }

    // Use this for initialization
    void Start()
    {
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, Notifications.NoThanksExtremeModeScreen);
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, Notifications.ExtremeModeScreenUseCoins);
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, Notifications.ExtremeModeScreenVideo);
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, Notifications.HideUnlockExtremeModeScreen);
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, Notifications.ShowUnlockExtremeModeScreen);
        // Repeats by method name from time 0 every 0.25 s, so coin changes made elsewhere show up
        // within a quarter second.
        InvokeRepeating("UpdateCoins", 0f, 0.25f);
    }

    void OnEnable()
    {
        // OnEnable runs before Start, so the text is also set on first enable, before the
        // repeating refresh begins.
        UpdateCoins();
    }
    private void UpdateCoins()
    {
        coinsTM.text = "<color=#23B72D></color>" + GUtility.Me.PProgress.Coins;
    }

    void OnDestroy()
    {
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, Notifications.NoThanksExtremeModeScreen);
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, Notifications.ExtremeModeScreenUseCoins);
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, Notifications.ExtremeModeScreenVideo);
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, Notifications.HideUnlockExtremeModeScreen);
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, Notifications.ShowUnlockExtremeModeScreen);
    }
    /// <summary>
    /// Hides the popup, then routes by layerToExit; for "Game Over" it reposts ShowGameOver with
    /// GameOverMenu.ins.lastData to redisplay that screen.
    /// </summary>
    public void NoThanksExtremeModeScreen(ButtonEventArgs args)
    {
        HideUnlockExtremeModeScreen(0);
        if (ModeChooser.instance != null)
        {
            ModeChooser.instance.UpdateLocks();
        }
        // With layerToExit "MainMenu" while already on "MainMenu", no branch matches and the layer
        // is left alone.
        if (layerToExit.Equals("MainMenu") && !GameEngine.CurrentLayer.Equals("MainMenu"))
        {
            GameEngine.CurrentLayer = "MainMenu";
            if (MainMenu.ins != null && !MainMenu.ins.isShowed)
            {
                SingletonAuto<NotificationCentre>.Me.PostNotification(this, Notifications.ShowMainMenu);
            }
        }
        else if (layerToExit.Equals("Game Play"))
        {
            GameEngine.CurrentLayer = "Game Play";
        }
        else if (layerToExit.Equals("Game Over"))
        {
            GameEngine.CurrentLayer = "Game Over";
            SingletonAuto<NotificationCentre>.Me.PostNotification(new IxlaVel.Gaming.Engine.Notifications.Notification(this, Notifications.ShowGameOver, GameOverMenu.ins.lastData));
        }
        // This also ends ShowScreenCoro if the popup is dismissed during its fade-in, before the
        // coroutine has saved LastLayer and taken "UnlockExtreme".
        StopAllCoroutines();
    }
    /// <summary>
    /// Routes to layerToExit and starts extreme mode, either directly on the main menu or through a
    /// ChangeMode notification.
    /// </summary>
    public void VideoWatched()
    {
        if (ModeChooser.instance != null)
        {
            ModeChooser.instance.UpdateLocks();
        }
        if (layerToExit.Equals("MainMenu") && !GameEngine.CurrentLayer.Equals("MainMenu"))
        {
            GameEngine.CurrentLayer = "MainMenu";
            if (MainMenu.ins != null && !MainMenu.ins.isShowed)
            {
                SingletonAuto<NotificationCentre>.Me.PostNotification(this, Notifications.ShowMainMenu);
            }
            // The coroutine runs on this component, so it stops if this object is disabled or if
            // StopAllCoroutines is called here.
            StartCoroutine(ModeChooser.instance.StartExtremeMode());
        }
        else if (layerToExit.Equals("Game Play"))
        {
            GameEngine.CurrentLayer = "Game Play";
            // The ChangeMode arguments carry "1" and this gameObject; the Game Over branch posts
            // the same notification.
            SingletonAuto<NotificationCentre>.Me.PostNotification(new IxlaVel.Gaming.Engine.Notifications.Notification(this, Notifications.ChangeMode, new ButtonEventArgs(this, "1", gameObject)));
        }
        else
            if (layerToExit.Equals("Game Over"))
            {
                GameEngine.CurrentLayer = "Game Over";
                SingletonAuto<NotificationCentre>.Me.PostNotification(new IxlaVel.Gaming.Engine.Notifications.Notification(this, Notifications.ChangeMode, new ButtonEventArgs(this, "1", gameObject)));
            }
    }
    /// <summary>
    /// Needs coins at least equal to the cost: with cost 300, 299 coins shows the not-enough-coins
    /// path, and 300 coins unlocks and leaves 0.
    /// </summary>
    public void ExtremeModeScreenUseCoins(ButtonEventArgs args)
    {
        if (GUtility.Me.PProgress.Coins < (ModeManager.Me.CoinsToUnlockExtreme))
        {
            // Alert is None while NotEnoughCoin runs and InAppWindow afterwards, and StoreVia
            // records this screen as the store's origin.
            GUtility.Me.Alert = AlertType.None;
            GUtility.Me.NotEnoughCoin("continueGame");
            GUtility.Me.Alert = AlertType.InAppWindow;
            GUtility.Me.StoreVia = StoreOrigan.UnlockExtreme;
        }
        else
        {
            // Coins are deducted and both save calls run before the unlock flag is set and the
            // locks are refreshed.
            GUtility.Me.PProgress.Coins -= (ModeManager.Me.CoinsToUnlockExtreme);
            GUtility.Me.SetDataToiCould();
            GUtility.Me.SavePProgres(false, true);
            ModeManager.IsExtremeTemporaryUnlocked = true;
            if (ModeChooser.instance != null)
            {
                ModeChooser.instance.UpdateLocks();
            }
            HideUnlockExtremeModeScreen(0);
            // As in NoThanks, the show loop must not set the layer back to "UnlockExtreme" after
            // leaving.
            StopCoroutine("ShowScreenCoro");
            if (layerToExit.Equals("MainMenu") && !GameEngine.CurrentLayer.Equals("MainMenu"))
            {
                GameEngine.CurrentLayer = "MainMenu";
                if (MainMenu.ins != null && !MainMenu.ins.isShowed)
                {
                    SingletonAuto<NotificationCentre>.Me.PostNotification(this, Notifications.ShowMainMenu);
                }
                StartCoroutine(ModeChooser.instance.StartExtremeMode());
            }
            else if (layerToExit.Equals("Game Play"))
            {
                GameEngine.CurrentLayer = "Game Play";
                SingletonAuto<NotificationCentre>.Me.PostNotification(new IxlaVel.Gaming.Engine.Notifications.Notification(this, Notifications.ChangeMode, new ButtonEventArgs(this, "1", gameObject)));
            }
            else if (layerToExit.Equals("Game Over"))
            {
                GameEngine.CurrentLayer = "Game Over";
                SingletonAuto<NotificationCentre>.Me.PostNotification(new IxlaVel.Gaming.Engine.Notifications.Notification(this, Notifications.ChangeMode, new ButtonEventArgs(this, "1", gameObject)));
            }
        }
    }
    public void ExtremeModeScreenVideo(ButtonEventArgs args)
    {
        // Only asks for the ad; nothing here changes the layer, the locks or the coins.
        GUtility.Me.ShowUnlockExtremeAd();
    }
    public void ShowUnlockExtremeModeScreen(ButtonEventArgs args)
    {
        ShowScreen();
    }

    /// <summary>
    /// An empty argument keeps the previous layerToExit: after ShowScreen("Game Over"), a later
    /// notification-driven show still returns to "Game Over".
    /// </summary>
    public void ShowScreen(string layerToRet = "")
    {
        if (!string.IsNullOrEmpty(layerToRet))
        {
            layerToExit = layerToRet;
        }
        StartCoroutine("ShowScreenCoro");
    }
    IEnumerator ShowScreenCoro()
    {
        UpdateCoins();
        InputHandler.inputsEnabled = false;
        isShowed = true;
        // Turned on first and set again after the frame waits, depending on IsVideoCoinsAvail.
        videoButton.gameObject.SetActive(true);
        // The text is refreshed while the content is on the NoRender layer, and it goes back to
        // the UI layer only after two end-of-frame waits.
        BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("NoRender"));
        GUtility.Me.ScaleObjTo_1_1_1_forLang(new List<GameObject>() { content });
        content.SetActive(true);
        titleGT.Refresh();
        unlock1GT.Refresh();
        unlock2GT.Refresh();
        noThanksGT.Refresh();
        // The unlock score is passed to the message translator as a string argument.
        messageGT.Refresh(ModeManager.Me.ScoreToUnlockExtreme + "");
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        GUtility.Me.ScaleObjTo_0_0_1_forLang(new List<GameObject>() { content });
        BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("UI"));
        if (GUtility.Me.IsVideoCoinsAvail())
        {
            videoButton.gameObject.SetActive(true);
        }
        else
        {
            videoButton.gameObject.SetActive(false);
        }
        bTween.instance.ScaleTo(content.transform, new Vector3(1, 1, 1), 0.2f, bTween.eLoopType.None, Ease.EaseOutBack, true);
        yield return StartCoroutine(GameEngine.Wait(0.2f));
        // LastLayer is taken after the 0.2 s scale-in, so it is whatever layer is current at that
        // moment.
        GUtility.Me.LastLayer = GameEngine.CurrentLayer;
        GameEngine.CurrentLayer = "UnlockExtreme";
        // counter-- > 0 from 10 gives ten passes, so for about one second a switch to "MainMenu"
        // is turned back into "UnlockExtreme".
        int counter = 10;
        while (counter-- > 0)
        {
            yield return new WaitForSeconds(0.1f);
            if (GameEngine.CurrentLayer.Equals("MainMenu"))
            {
                GameEngine.CurrentLayer = "UnlockExtreme";
            }
        }
    }
    public void HideUnlockExtremeModeScreen(ButtonEventArgs args)
    {
        HideUnlockExtremeModeScreen(0);
    }

    /// <summary>
    /// Scales the content to zero over 0.2 s and re-enables input by name-based Invoke at 0.15 s,
    /// slightly before the tween ends.
    /// </summary>
    public void HideUnlockExtremeModeScreen(float inputDelay = 0f)
    {
        bTween.instance.ScaleTo(content.transform, new Vector3(0f, 0f, 0f), 0.2f, bTween.eLoopType.None, Ease.EaseOutBack, true);
        isShowed = false;
        Invoke("ActivateInputs", 0.15f);
        BGSound.Me.ResumeBGMusic();
    }
    private void ActivateInputs()
    {
        // Only input is restored here; the exit handlers set the layer themselves.
        InputHandler.inputsEnabled = true;
    }
}
