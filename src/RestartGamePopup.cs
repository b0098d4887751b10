/*
 * Confirmation popup for restarting a game, shared by two game types. ShowScreen records the game
 * type and animates the popup in. The OK handler sends the restart to the matching game, and both
 * buttons hide the popup. Hiding always returns to the "Game Play" layer and menu, whichever game
 * opened it. isShowed is static, so the visible state can be read without a reference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GarviZoTranslator;
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Engine.Notifications;

public class RestartGamePopup : MonoBehaviour
{
    /// <summary>
    /// Set by ShowScreenCoro and read by RestartOKButton to pick which game restarts.
    /// </summary>
    private eGameType gameType;

    public static RestartGamePopup Me = null;
    public static bool isShowed = false;

    public TextTranslator titleGT;
    public TextTranslator messageGT;
    public TextTranslator yesGT;
    public TextTranslator noGT;
    public GameObject content;

    private void Awake()
    {
        Me = this;
        isShowed = false;
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "RestartOKButton");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "RestartCloseButton");
    }

    #region Main Methods
    private void RestartOKButton(ButtonEventArgs buttonArgs)
    {
        switch (this.gameType)
        {
            case eGameType.CellConnect1:
                // Each restart coroutine runs on another object, so HideScreen's StopAllCoroutines
                // on this popup after 0.5 seconds does not cut it off; CallRestartCellConnect2
                // alone waits 0.6 seconds.
                GameOverMenu.ins.StartCoroutine(GameOverMenu.ins.ReplyGame(buttonArgs));
                break;

            case eGameType.CellConnect2:
                CellConnect2.UIButtonsScript.Instance.StartCoroutine(CallRestartCellConnect2());
                break;
            
        }
        StartCoroutine("HideScreen");
    }

    private IEnumerator CallRestartCellConnect2()
    {
        Singleton<CellConnect2.GUtilityForCellConnect2>.Me.HideOptions();
        // Real-time wait, so the options panel is hidden before PlayAgain starts even with
        // Time.timeScale at 0.
        yield return new WaitForSecondsRealtime(0.6f);
        CellConnect2.UIButtonsScript.Instance.StartCoroutine(CellConnect2.UIButtonsScript.Instance.PlayAgain());

    }

    public void RestartCloseButton(ButtonEventArgs buttonArgs)
    {
        StartCoroutine("HideScreen");
    }
    #endregion

    public enum eGameType
    {
        CellConnect1,
        CellConnect2
    }

    public void ShowScreen(eGameType gameType)
    {
        // Stops any pending hide or earlier show, so two of them cannot run at once.
        this.StopAllCoroutines();	
        StartCoroutine(ShowScreenCoro(gameType));
    }

    IEnumerator ShowScreenCoro(eGameType gameType)
    {
        this.gameType = gameType;
        InputHandler.inputsEnabled = false;
        
        isShowed = true;

        // Texts refresh while the content sits on a non-rendered layer, and it is later revealed
        // on a layer that depends on the game type.
        BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("NoRender"));
        Singleton<GUtility>.Me.ScaleObjTo_1_1_1_forLang(new List<GameObject> { content });
        content.SetActive(true);
        Singleton<GUtility>.Me.CurMenu = Menus.RestartGamePopup;

        yield return new WaitForEndOfFrame();

        titleGT.Refresh();
        messageGT.Refresh();
        yesGT.Refresh();
        noGT.Refresh();

        yield return new WaitForEndOfFrame();

        Singleton<GUtility>.Me.ScaleObjTo_0_0_1_forLang(new List<GameObject> { content });
        switch (gameType)
        {
            case eGameType.CellConnect1:
                BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("UI"));
                break;

            case eGameType.CellConnect2:
                BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("10_CHPopup"));
                break;

        }

        bTween.instance.ScaleTo(content.transform, new Vector3(1.0f, 1.0f, 1.0f), .2f, bTween.eLoopType.None, Ease.EaseOutBack, true);

        yield return StartCoroutine(GameEngine.Wait(.2f));

        Singleton<GUtility>.Me.LastLayer = GameEngine.CurrentLayer;
        GameEngine.CurrentLayer = "RestartGamePopup";
        // For one second (10 checks, 0.1 s apart), the layer is pulled back whenever something
        // switches it to "Game Play".
        int counter = 10;
        while (counter-- > 0)
        {
            yield return new WaitForSeconds(0.1f);
            if (GameEngine.CurrentLayer.Equals("Game Play"))
            {
                GameEngine.CurrentLayer = "RestartGamePopup";
            }
        }
    }

    /// <summary>
    /// Unlike the other popups, this one deactivates the content and ends all its own coroutines
    /// once input is back.
    /// </summary>
    public IEnumerator HideScreen()
    {
        bTween.instance.ScaleTo(content.transform, new Vector3(0.0f, 0.0f, 0.0f), .2f, bTween.eLoopType.None, Ease.EaseOutBack, true);

        isShowed = false;
        yield return new WaitForSecondsRealtime(.5f);

        Singleton<GUtility>.Me.CurMenu = Menus.GamePlay;
		GameEngine.CurrentLayer = "Game Play";
        InputHandler.inputsEnabled = true;
		content.SetActive(false);
		this.StopAllCoroutines();
    }

    public bool IsShowed()
    {
        return isShowed;
    }


}
