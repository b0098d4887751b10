/*
 * Once-a-week popup over the main menu for the current brawl. TryShowOpen shows it only after
 * MainMenuPageOpen, while no popup is up, and when the week stored under WeeklyBrawlPopupWeek
 * differs from the current one. It stores the week before the show begins, so the popup appears at
 * most once a week even if it is closed early. Both button handlers are registered as observers
 * under their own names and run HideScreen. HideScreen restores the saved menu and the MainMenu
 * layer and, for play, starts the brawl mode.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GarviZoTranslator;
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Engine.Notifications;

/// <summary>
/// Main-menu popup that announces the event of the week once, with its name and rules, and offers to play it.
/// </summary>
public class WeeklyBrawlPopup : MonoBehaviour
{
    public static WeeklyBrawlPopup Me;
    public TextTranslator titleTT;
    public TextTranslator nameTT;
    public TextTranslator descriptionTT;
    public GameObject content;
    [HideInInspector]
    public bool isShowed = false;
    private Menus lastMenu;
    /// <summary>
    /// Cleared when the popup hides, so MainMenuPageOpen must be called again before TryShowOpen
    /// can show anything.
    /// </summary>
    private bool isMainMenuOpen = false;

    void Awake()
    {
        Me = this;
    }

    void Start()
    {
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "WeeklyBrawlPopupPlay");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "WeeklyBrawlPopupClose");
    }

    void OnDestroy()
    {
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "WeeklyBrawlPopupPlay");
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "WeeklyBrawlPopupClose");
    }

    /// <summary>
    /// The popup opens only over the main menu page.
    /// </summary>
    public void MainMenuPageOpen()
    {
        isMainMenuOpen = true;
    }

    /// <summary>
    /// True while an event runs that the player has not been shown yet.
    /// </summary>
    public bool ShouldShowPopup()
    {
        // With no week stored, the default -1 is compared against GetWeek for the current UTC
        // time.
        return BrawlsDataHandler.IsBrawlAvailable() && PlayerPrefs.GetInt("WeeklyBrawlPopupWeek", -1) != BrawlsDataHandler.GetWeek(DateTime.UtcNow);
    }

    public void TryShowOpen()
    {
        if (!isMainMenuOpen || isShowed || !ShouldShowPopup())
        {
            return;
        }
        // Saved to disk before the show starts, so quitting while the popup is up still counts as
        // shown this week.
        PlayerPrefs.SetInt("WeeklyBrawlPopupWeek", BrawlsDataHandler.GetWeek(DateTime.UtcNow));
        PlayerPrefs.Save();
        StartCoroutine("ShowScreenCoro");
    }

    IEnumerator ShowScreenCoro()
    {
        // Input stays off until the popup has grown and taken the input layer. If a button still
        // arrives, StopAllCoroutines in the handler ends the show and HideScreen turns input back
        // on.
        InputHandler.inputsEnabled = false;
        isShowed = true;
        lastMenu = GUtility.Me.CurMenu;

        // The content is enabled and its three texts are set while it sits on the NoRender layer.
        // Two end-of-frame waits pass before it goes back to UI and is grown to scale 1 by a 0.2 s
        // EaseOutBack tween.
        BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("NoRender"));
        GUtility.Me.ScaleObjTo_1_1_1_forLang(new List<GameObject> { content });
        content.SetActive(true);

        titleTT.SetKey("BrawlTitle");
        nameTT.SetKey(BrawlsDataHandler.GetCurrentBrawlNameKey());
        descriptionTT.SetKey(GameModesHandler.GetBrawlDescriptionKey((GameModes)BrawlsDataHandler.mode));

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        GUtility.Me.ScaleObjTo_0_0_1_forLang(new List<GameObject> { content });
        BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("UI"));
        bTween.instance.ScaleTo(content.transform, new Vector3(1.0f, 1.0f, 1.0f), .2f, bTween.eLoopType.None, Ease.EaseOutBack, true);

        yield return StartCoroutine(GameEngine.Wait(.2f));

        // HideScreen does not read LastLayer back; it always sets MainMenu.
        GUtility.Me.LastLayer = GameEngine.CurrentLayer;
        GameEngine.CurrentLayer = "WeeklyBrawlPopup";
        InputHandler.inputsEnabled = true;
    }

    public void WeeklyBrawlPopupPlay(ButtonEventArgs args)
    {
        // Stops a show still in progress, which would otherwise switch the layer to
        // WeeklyBrawlPopup after the popup had closed.
        StopAllCoroutines();
        StartCoroutine(HideScreen(true));
    }

    public void WeeklyBrawlPopupClose(ButtonEventArgs args)
    {
        StopAllCoroutines();
        StartCoroutine(HideScreen(false));
    }

    IEnumerator HideScreen(bool play)
    {
        bTween.instance.ScaleTo(content.transform, new Vector3(0.0f, 0.0f, 0.0f), .2f, bTween.eLoopType.None, Ease.EaseOutBack, true);
        isShowed = false;
        isMainMenuOpen = false;
        // 0.3 s of real time outlasts the 0.2 s unscaled shrink, so the content is switched off
        // only after the tween ends.
        yield return new WaitForSecondsRealtime(.3f);
        content.SetActive(false);
        GUtility.Me.CurMenu = lastMenu;
        GameEngine.CurrentLayer = "MainMenu";
        InputHandler.inputsEnabled = true;

        // Availability is checked again because the brawl can have ended while the popup was open.
        if (play && BrawlsDataHandler.IsBrawlAvailable())
        {
            GUtility.Me.StartBrawlMode(BrawlsDataHandler.mode);
        }
    }
}
