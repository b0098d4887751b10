/*
 * Shows a rate-the-app popup once enough high scores have been reported, gated by remote
 * parameters and a stored counter. The counter lives in PlayerPrefs and in the static
 * actHighscores. ReportHighscore raises it, ShouldShowPopup compares it with a remote ratio, and
 * -1 marks that the popup was shown or answered for the current app version. ShowScreen runs an
 * animated opening coroutine, and the Yes and No handlers record the answer and start the closing
 * coroutine. Closing restores the previous menu and the layer chosen by layerToExit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using GarviZoTranslator;
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Engine.Notifications;

public class RateMePopup : MonoBehaviour
{
    public List<TextTranslator> textsGT;
    public GameObject content;
    public static RateMePopup Me = null;
    [HideInInspector]
    public bool isShowed = false;
    /// <summary>
    /// Menu active before the popup opened, restored once hiding finishes.
    /// </summary>
    private Menus lastMenu;

    public GameObject version5Stars;
    public GameObject versionOfficial;

    /// <summary>
    /// High scores reported since the last reset. -1 means the popup was already shown for this app
    /// version and blocks further counting.
    /// </summary>
    public static int actHighscores;
    private static bool onStartGame = false;
    /// <summary>
    /// Where ActivateInputs sends the player after hiding; only "MainMenu", "Game Play" and "Game
    /// Over" change the layer.
    /// </summary>
    public string layerToExit = "MainMenu";

    /// <summary>
    /// Reads the threshold from a remote parameter and falls back to 5 when it is missing or not an
    /// integer: "3" gives 3, "abc" gives 5.
    /// </summary>
    public int HighscorePerRateMe
    {
        get
        {
            string str = Singleton<GUtility>.Me.GetValvitixRemoteParameter("GAME_RATE_ME_HIGHSCORE_RATIO");
            if (!String.IsNullOrEmpty(str))
            {
                int ratio;
                if (!int.TryParse(str, out ratio))
                {
                    ratio = 5;
                }
                return ratio;
            }

            return 5;
        }
    }

    /// <summary>
    /// False while the plugin reports review mode, and false unless the remote parameter parses as
    /// true. bool.TryParse accepts only true or false, ignoring case.
    /// </summary>
    public bool RateMeEnable
    {
        get
        {
            if (PluginManager.IsInReview())
            {
                return false;
            }

            string str = Singleton<GUtility>.Me.GetValvitixRemoteParameter("GAME_RATE_ME_ENABLE");
            if (!String.IsNullOrEmpty(str))
            {
                bool isEnabled;
                if (!bool.TryParse(str, out isEnabled))
                {
                    isEnabled = false;
                }
                return isEnabled;
            }

            return false;
        }
    }

    /// <summary>
    /// Picks which board SetRateMeBoardVersion shows, using the same review and parsing rules as
    /// RateMeEnable.
    /// </summary>
    public bool RateMeFiveStarsEnable
    {
        get
        {
            if (PluginManager.IsInReview())
            {
                return false;
            }

            string str = Singleton<GUtility>.Me.GetValvitixRemoteParameter("GAME_RATE_ME_FIVE_STARS_ENABLE");
            if (!String.IsNullOrEmpty(str))
            {
                bool isEnabled;
                if (!bool.TryParse(str, out isEnabled))
                {
                    isEnabled = false;
                }
                return isEnabled;
            }

            return false;
        }
    }

    public string CurrentAppVersion
    {
        get
        {
            return Application.version;
        }
    }

    #region Main Methods
    void Awake()
    {
        Me = this;
        
        actHighscores = PlayerPrefs.GetInt("RateMePopupCounter", 0);
        if (PlayerPrefs.HasKey("RateMeShowedOnAppVersion"))
        {
            // This is a plain string comparison, not a numeric version comparison. When the
            // current version sorts after the stored one, the counter restarts at 0 so the popup
            // can appear again. With no stored version, nothing is reset.
            if (CurrentAppVersion.CompareTo(PlayerPrefs.GetString("RateMeShowedOnAppVersion")) > 0)
            {
                actHighscores = 0;
                PlayerPrefs.SetInt("RateMePopupCounter", actHighscores);
                PlayerPrefs.SetString("RateMeShowedOnAppVersion", CurrentAppVersion);
            }
        }
    }

    void Start()
    {
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "RateMePopupYes");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "RateMePopupNo");

    }

    void OnDestroy()
    {
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "RateMePopupYes");
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "RateMePopupNo");
    }

    #endregion

    #region For CellConnect1 And CellMine Game

    /// <summary>
    /// Counts only while the counter is non-negative, so after a showing it stays at -1 until Awake
    /// resets it for a newer version.
    /// </summary>
    public static void ReportHighscore()
    {
        if (actHighscores >= 0)
        {
            actHighscores++;
            PlayerPrefs.SetInt("RateMePopupCounter", actHighscores);
        }
    }

    public bool ShouldShowPopup()
    {
        if (!RateMeEnable)
        {
            return false;
        }
        else
        {
            // With the default ratio of 5, the fifth reported high score makes this true.
            return actHighscores >= HighscorePerRateMe;
        }
    }

    public void ShowRateMePopupScreen(ButtonEventArgs args)
    {
        if (!RateMeEnable)
        {
            return;
        }

        ShowScreen();
    }

    public void ShowScreen(string layerToRet="")
    {
        if (!RateMeEnable)
        {
            return;
        }

        if (!string.IsNullOrEmpty(layerToRet))
        {
            layerToExit = layerToRet;
        }
        StartCoroutine("ShowScreenCoro");
    }

    IEnumerator ShowScreenCoro()
    {
        if (!RateMeEnable)
        {
            yield break;
        }

        // Input stays off until ActivateInputs runs at the end of hiding.
        InputHandler.inputsEnabled = false;

        isShowed = true;

        // The content is laid out at full scale on a non-rendered layer while texts refresh for
        // two frames. It is then passed to the second GUtility helper, moved to the UI layer and
        // tweened to scale 1 over 0.2 seconds.
        BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("NoRender"));
        Singleton<GUtility>.Me.ScaleObjTo_1_1_1_forLang(new List<GameObject>{content});
        content.SetActive(true);
        SetRateMeBoardVersion();
        lastMenu = Singleton<GUtility>.Me.CurMenu;
        Singleton<GUtility>.Me.CurMenu = Menus.RateMePopup;

        RefreshTexts();

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Singleton<GUtility>.Me.ScaleObjTo_0_0_1_forLang(new List<GameObject> { content });
        BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("UI"));
        bTween.instance.ScaleTo(content.transform, new Vector3(1.0f, 1.0f, 1.0f), .2f, bTween.eLoopType.None, Ease.EaseOutBack, true);

        yield return StartCoroutine(GameEngine.Wait(.2f));

        // For the next second (10 checks, 0.1 s apart), any switch of CurrentLayer to "MainMenu"
        // is undone, so the popup stays the active layer.
        Singleton<GUtility>.Me.LastLayer = GameEngine.CurrentLayer;
        GameEngine.CurrentLayer = "RateMePopup";
        int counter = 10;
        while (counter-- > 0)
        {
            yield return new WaitForSeconds(0.1f);
            if (GameEngine.CurrentLayer.Equals("MainMenu"))
            {
                GameEngine.CurrentLayer = "RateMePopup";
            }
        }

        // Reached only if Yes or No did not stop this coroutine first. Either way the counter ends
        // at -1 with the current version stored.
        actHighscores = -1;
        PlayerPrefs.SetInt("RateMePopupCounter", actHighscores);
        PlayerPrefs.SetString("RateMeShowedOnAppVersion", CurrentAppVersion);
    }

    public void RateMePopupYes(ButtonEventArgs args)
    {
        // Ignores the button unless the popup is up; No has no such check.
        if (!isShowed) return;
        actHighscores = -1;
        PlayerPrefs.SetInt("RateMePopupCounter", actHighscores);
        PlayerPrefs.SetString("RateMeShowedOnAppVersion", CurrentAppVersion);

        // Opens the store review page for the app id read from the local parameters.
        PluginManager.DisplayAppReviewPage(PluginManager.GetLocalParameter("appId"));

        // Stops the opening coroutine, including its layer guard loop, before hiding.
        this.StopAllCoroutines();
        StartCoroutine(HideRateMePopupScreen());
    }

    public void RateMePopupNo(ButtonEventArgs args)
    {
        actHighscores = -1;
        PlayerPrefs.SetInt("RateMePopupCounter", actHighscores);
        PlayerPrefs.SetString("RateMeShowedOnAppVersion", CurrentAppVersion);
        this.StopAllCoroutines();
        StartCoroutine(HideRateMePopupScreen());

    }

    /// <summary>
    /// Only scales the content to zero and does not deactivate it. The 0.5 second wait uses real
    /// time, so it finishes even with Time.timeScale at 0.
    /// </summary>
    public IEnumerator HideRateMePopupScreen()
    {
        bTween.instance.ScaleTo(content.transform, new Vector3(0.0f, 0.0f, 0.0f), .2f, bTween.eLoopType.None, Ease.EaseOutBack, true);

        isShowed = false;
        yield return new WaitForSecondsRealtime(.5f);

        Singleton<GUtility>.Me.CurMenu = lastMenu;
        ActivateInputs();
    }

    /// <summary>
    /// For "MainMenu" it also asks for the main menu to be shown if it is not already up, and for
    /// "Game Over" it reposts the last game-over data. Any other value only re-enables input.
    /// </summary>
    private void ActivateInputs()
    {
        if (layerToExit.Equals("MainMenu") && !GameEngine.CurrentLayer.Equals("MainMenu"))
        {
            GameEngine.CurrentLayer = "MainMenu";
            if (MainMenu.ins != null && !MainMenu.ins.isShowed)
            {
                SingletonAuto<NotificationCentre>.Me.PostNotification(this, "ShowMainMenu");
            }
        }
        else if (layerToExit.Equals("Game Play"))
        {
            GameEngine.CurrentLayer = "Game Play";
        }
        else if (layerToExit.Equals("Game Over"))
        {
            GameEngine.CurrentLayer = "Game Over";
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "ShowGameOver",
                                                                     GameOverMenu.ins.lastData));
        }

        InputHandler.inputsEnabled = true;
    }

    #endregion

    private void RefreshTexts()
    {
        foreach (TextTranslator tg in textsGT)
        {
            if (tg != null)
            {
                tg.Refresh();
            }
        }
    }

    /// <summary>
    /// Clears both boards first, so exactly one ends up active.
    /// </summary>
    private void SetRateMeBoardVersion()
    {
        versionOfficial.SetActive(false);
        version5Stars.SetActive(false);
        if (RateMeFiveStarsEnable)
        {
            version5Stars.SetActive(true);
        }
        else
        {
            versionOfficial.SetActive(true);
        }
    }
}
