/*
 * Offers extreme mode after a number of classic games. ExtremeModePopupState counts classic games,
 * is set to -1 once the popup is shown or an extreme game is played, and is saved to PlayerPrefs
 * and AppleTVPrefs under the same key. ShouldShowPopup compares that count with a remote
 * threshold. Showing disables input, records the current menu, scales the content in and holds the
 * input layer; hiding scales it out, marks it shown, waits, restores the menu and layer, and can
 * start extreme mode.
 */
using System.Collections;
using System.Collections.Generic;
using GarviZoTranslator;
using UnityEngine;
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Engine.Notifications;

public class ExtremeModePopup : MonoBehaviour
{
    public static ExtremeModePopup Me;

    public TextTranslator titleGT;
    public TextTranslator messageGT;

    public GameObject content;
    public SpriteRenderer padlock;
    public SpriteRenderer lockedExtreme;

    [HideInInspector]
    public bool isShowed = false;

    public static bool isScreenExtremeModeActivated;

    /// <summary>
    /// A value of zero or more counts classic games; -1 means counting has stopped. It is loaded
    /// from PlayerPrefs in Awake.
    /// </summary>
    public static int ExtremeModePopupState = 0;

    private Menus lastMenu;

    public string layerToExit = "MainMenu";

    public int ClassicGamesBeforePopup
    {
        get
        {
            // An empty or non-integer parameter falls back to 3, while a value such as "5" gives
            // 5.
            var p = GUtility.Me.GetValvitixRemoteParameter("GAME_CLASSIC_GAMES_BEFORE_EXTREME_POPUP");
            if (!string.IsNullOrEmpty(p))
            {
                int res;
                if (!int.TryParse(p, out res))
                {
                    res = 3;
                }
                return res;
            }
            return 3;
        }
    }
    private void Awake()
    {
        Me = this;
        ExtremeModePopupState = PlayerPrefs.GetInt("ExtremeModePopupState", 0);
    }

    void Start()
    {
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "PlayExtremeMode");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "HideExtremeModePopup");
    }

    public static void ReportClassicGame()
    {
        // Once the state is -1, further classic games no longer change it.
        if (ExtremeModePopupState >= 0)
        {
            ExtremeModePopupState++;
            AppleTVPrefs.SetInt("ExtremeModePopupState", ExtremeModePopupState);
            PlayerPrefs.SetInt("ExtremeModePopupState", ExtremeModePopupState);
        }
    }

    public static void ReportExtremeGame()
    {
        if (ExtremeModePopupState >= 0)
        {
            ExtremeModePopupState = -1;
            AppleTVPrefs.SetInt("ExtremeModePopupState", ExtremeModePopupState);
            PlayerPrefs.SetInt("ExtremeModePopupState", ExtremeModePopupState);
        }
    }

    public bool ShouldShowPopup()
    {
        // With the default threshold of 3, the popup is due after three classic games; the -1
        // state is below that threshold.
        return ExtremeModePopupState >= ClassicGamesBeforePopup;
    }

    public void ExtremeModePopupWasShown()
    {   
        ExtremeModePopupState = -1;
        AppleTVPrefs.SetInt("ExtremeModePopupState", ExtremeModePopupState);
        PlayerPrefs.SetInt("ExtremeModePopupState", ExtremeModePopupState);
    }

    void OnDestroy()
    {
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "PlayExtremeMode");
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "HideExtremeModePopup");
    }

    public void ShowUnlockExtremeModeScreen(ButtonEventArgs args)
    {
        // Passes no layer, so the layerToExit from the previous show, or the inspector value, is
        // kept.
        ShowScreen();
    }

    public void ShowScreen(string layerToRet = "")
	{
	    if (!string.IsNullOrEmpty(layerToRet))
	    {
	        layerToExit = layerToRet;
	    }
        StartCoroutine("ShowScreenCoro");
    }

    private IEnumerator ShowScreenCoro()
    {
        // Input stays disabled until ActivateInputs runs at the end of hiding.
        InputHandler.inputsEnabled = false;
        isShowed = true;
        
        // The menu is captured before it is overwritten, so hiding can restore it.
        lastMenu = GUtility.Me.CurMenu;
        GUtility.Me.CurMenu = Menus.ExtremeModePopup;
        BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("NoRender"));

        GUtility.Me.ScaleObjTo_1_1_1_forLang(new List<GameObject>() { content });
        content.SetActive(true);

        titleGT.Refresh();
        messageGT.Refresh();

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        GUtility.Me.ScaleObjTo_0_0_1_forLang(new List<GameObject>() { content });
        BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("UI"));

        bTween.instance.ScaleTo(content.transform, new Vector3(1, 1, 1), 0.2f, bTween.eLoopType.None, Ease.EaseOutBack, true);
        yield return StartCoroutine(GameEngine.Wait(0.2f));
        GUtility.Me.LastLayer = GameEngine.CurrentLayer;
        GameEngine.CurrentLayer = "ExtremeModePopup";
        // For about one second (10 × 0.1 s), any switch of the layer to MainMenu is turned back to
        // the popup layer.
        var counter = 10;
        while ((counter--) > 0)
        {
            yield return new WaitForSeconds(0.1f);
            if (GameEngine.CurrentLayer.Equals("MainMenu"))
            {
                GameEngine.CurrentLayer = "ExtremeModePopup";
            }
        }

    }

    public void HideExtremeModePopup(ButtonEventArgs args)
    {
        // Stops the show coroutine, including its layer-holding loop, before hiding.
        StopAllCoroutines();
        StartCoroutine(HideExtremeModePopupScreen());
    }

    public void PlayExtremeMode(ButtonEventArgs args)
    {
        StartCoroutine(HideExtremeModePopupScreen(true));
    }

    public IEnumerator HideExtremeModePopupScreen(bool startExtreme = false)
    {
        bTween.instance.ScaleTo(content.transform, new Vector3(0, 0, 0), 0.2f, bTween.eLoopType.None, Ease.EaseOutBack, true);
        isShowed = false;

        // Both close paths mark the popup as shown, which sets the state to -1.
        ExtremeModePopupWasShown();

        // A realtime wait, so it still completes when the time scale is zero.
        yield return new WaitForSecondsRealtime(0.5f);

        GUtility.Me.CurMenu = lastMenu;
        ActivateInputs();

        if (startExtreme)
        {
            GUtility.Me.StartExtremeMode();
        }
    }

    private void ActivateInputs()
    {
        // The MainMenu branch acts only if the layer is not already MainMenu, and it asks for the
        // main menu only when one exists and is not already shown. A layerToExit other than the
        // three names only re-enables input.
        if (layerToExit.Equals("MainMenu") && !GameEngine.CurrentLayer.Equals("MainMenu"))
        {
            GameEngine.CurrentLayer = "MainMenu";
            if (MainMenu.ins != null && !MainMenu.ins.isShowed)
            {
                SingletonAuto<NotificationCentre>.Me.PostNotification(this, "ShowMainMenu");
            }

        }
        else if(layerToExit.Equals("Game Play"))
        {
            GameEngine.CurrentLayer = "Game Play";
        }
        else if (layerToExit.Equals("Game Over"))
        {
            GameEngine.CurrentLayer = "Game Over";
            // Returning to Game Over posts the last game-over data again so that screen is
            // rebuilt.
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "ShowGameOver", GameOverMenu.ins.lastData));
        }

        InputHandler.inputsEnabled = true;
    }
}
