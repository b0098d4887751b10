/*
 * A tutorial-completion popup, shown through ShowScreen or the ShowTutorialEndPopup handler. The
 * show coroutine disables input, saves the current menu and marks CurMenu as this popup. It then
 * lays out and scales in the content and takes the "TutorialEndPopup" layer. The
 * TutorialEndPopupClose notification stops that coroutine, returns to layerToExit, restores the
 * saved menu and asks BoardBehaviour to complete the tutorial.
 */
using System.Collections;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using IxlaVel.Gaming.Engine.Notifications;
using GarviZoTranslator;

public class TutorialEndPopup : MonoBehaviour
{
    public static TutorialEndPopup Me;
    public TextTranslator titleGT;
    public TextTranslator messageGT;
    public GameObject content;
    [HideInInspector]
    public bool isShowed;

    /// <summary>
    /// Holds CurMenu from the last show; before any show it keeps the enum's default value.
    /// </summary>
    private Menus lastMenu;
    public string layerToExit = "MainMenu";

    private void Awake()
    {
        Me = this;
    }

    void Start()
    {
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, Notifications.TutorialEndPopupClose);

    }

    void OnDestroy()
    {
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, Notifications.TutorialEndPopupClose);

    }

    public void ShowTutorialEndPopup(ButtonEventArgs args)
    {
        ShowScreen();
    }

    public void ShowScreen(string layerToRet = "")
    {
        if (!string.IsNullOrEmpty(layerToRet))
        {
            layerToExit = layerToRet;
        }
        // Started by name; the close handler's StopAllCoroutines ends it as well.
        StartCoroutine("ShowScreenCoro");
    }
    IEnumerator ShowScreenCoro()
    {
        InputHandler.inputsEnabled = false;
        isShowed = true;
        lastMenu = GUtility.Me.CurMenu;
        GUtility.Me.CurMenu = Menus.TutorialEndPopup;

        BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("NoRender"));
        GUtility.Me.ScaleObjTo_1_1_1_forLang(new System.Collections.Generic.List<GameObject>() { content });
        content.SetActive(true);
        titleGT.Refresh();
        messageGT.Refresh();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        GUtility.Me.ScaleObjTo_0_0_1_forLang(new System.Collections.Generic.List<GameObject>() { content });
        BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("UI"));
        bTween.instance.ScaleTo(content.transform, new Vector3(1, 1, 1), 0.2f, bTween.eLoopType.None, Ease.EaseOutBack, true);
        yield return StartCoroutine(GameEngine.Wait(0.2f));
        GUtility.Me.LastLayer = GameEngine.CurrentLayer;
        GameEngine.CurrentLayer = "TutorialEndPopup";
        // For about one second (10 x 0.1 s), a switch back to "MainMenu" is overridden.
        int counter = 10;
        while (counter-- > 0)
        {
            yield return new WaitForSeconds(0.1f);
            if (GameEngine.CurrentLayer.Equals("MainMenu"))
            {
                GameEngine.CurrentLayer = "TutorialEndPopup";
            }
        }

    }

    public void TutorialEndPopupClose(ButtonEventArgs args)
    {
        // Stopping first keeps the hold loop from turning the "MainMenu" layer set during hide
        // back into "TutorialEndPopup".
        StopAllCoroutines();
        HideTutorialEndPopup();
    }

    public void HideTutorialEndPopup()
    {
        isShowed = false;
        // Sets the exit layer and enables input before CurMenu is restored and the tutorial is
        // completed.
        ActivateInputs();
        GUtility.Me.CurMenu = lastMenu;
        // CompleteTutorial receives a new, empty ButtonEventArgs.
        BoardBehaviour.Me.CompleteTutorial(new ButtonEventArgs());
    }

    private void ActivateInputs()
    {
        // With "MainMenu" already current, no branch matches, so only input is re-enabled.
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
        InputHandler.inputsEnabled = true;
    }
}
