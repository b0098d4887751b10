/*
 * An end-of-game popup that offers undo and remove-cell power-ups, or a decline that ends the
 * game. Start registers the decline notification and hides the content. ShowScreenCoro refuses to
 * run in multiplayer, after game over or while already shown. Otherwise it marks the offer active,
 * lays out and scales in the content, and takes the "EndGamePowerUps" layer. While the popup is
 * open, ButtonsCoro polls undo availability until HideScreen stops it.
 */
using IxlaVel.Gaming.Engine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenPowerUps : Singleton<ScreenPowerUps>
{
    public GarviZoTranslator.TextTranslator TitleTT;
    public GarviZoTranslator.TextTranslator MessageTT;
    public GarviZoTranslator.TextTranslator UndoTT;
    public GarviZoTranslator.TextTranslator RemoveCellTT;
    public GarviZoTranslator.TextTranslator NoThanksTT;
    public TextMesh RemoveCellNumberTM;
    public TextMesh RemoveCellTM;
    public TextMesh CoinsTM;
    /// <summary>
    /// Set true by each successful show and cleared on decline or deactivation;
    /// ShowScreenIfActivated reopens the popup only while it is true.
    /// </summary>
    public bool isScreenPowerUpActivated;
    public bool ScreenPowerUpActivated { get { return isScreenPowerUpActivated; } }
    public GameObject Content;
    public GameObject removeCellButton;
    public GameObject undoStepButton;
    public bool isShowed;


    private void Awake()
    {
        Me = this;
    }


    void OnDestroy()
    {
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, Notifications.NoThanksPowerUpsButton);
    }

    // Use this for initialization
    void Start()
    {
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, Notifications.NoThanksPowerUpsButton);
        // Hides the content at startup by scaling it to (0, 0, 1).
        DeactivatedScreen();
    }

    public void NoThanksPowerUpsButton()
    {
        NoThanksPowerUps();
    }
    public void NoThanksPowerUps()
    {
        HideScreen();
        isScreenPowerUpActivated = false;
        // Declining hides the popup and runs BoardBehaviour's GameOver coroutine on this component
        // with reason BoardFill.
        StartCoroutine(BoardBehaviour.Me.GameOver(true, GameOverReason.BoardFill, true));
    }

    public void DeactivatedScreen()
    {
        HideScreen();
        isScreenPowerUpActivated = false;
    }

    public void HideScreen()
    {
        bTween.instance.ScaleTo(Content.transform, new Vector3(0, 0, 1), 0.2f, bTween.eLoopType.None, Ease.EaseOutBack, true);
        isShowed = false;
        // Matches the name-based start of ButtonsCoro, which is why that loop is started with a
        // string.
        StopCoroutine("ButtonsCoro");
    }

    public void ShowScreenIfActivated()
    {
        if (ScreenPowerUpActivated)
            ShowScreen();
    }

    public void ShowScreen()
    {
        StartCoroutine(ShowScreenCoro());
    }
    IEnumerator ShowScreenCoro()
    {
        if (GUtility.Me.CurEMode.IsMultiplyer)
            yield break;
        if (GUtility.Me.GameStatus.Equals(GamePlayState.Gameover))
            yield break;
        // isShowed is set before the first yield, so a second ShowScreen in the same frame stops
        // here.
        if (isShowed)
            yield break;

        isScreenPowerUpActivated = true;
        MenuOptions.Me.InRegularMenu();
        BoardBehaviour.SetLayerOnAll(Content, LayerMask.NameToLayer("NoRender"));
        isShowed = true;
        GUtility.Me.ScaleObjTo_1_1_1_forLang(new List<GameObject>() { Content });
        Content.SetActive(true);
        removeCellButton.SetActive(true);
        removeCellButton.transform.localScale = Vector3.one;
        undoStepButton.SetActive(true);
        undoStepButton.transform.localScale = Vector3.one;
        TitleTT.Refresh();
        MessageTT.Refresh();
        UndoTT.Refresh();
        // PowerClear is passed to the translator and also written with a minus sign, so a
        // PowerClear of 3 appears as "-3".
        RemoveCellTT.Refresh(GUtility.Me.CurEMode.PowerClear.ToString());
        RemoveCellNumberTM.text = "-" + GUtility.Me.CurEMode.PowerClear;
        NoThanksTT.Refresh();
        CoinsTM.text = GUtility.Me.PProgress.Coins + "";
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        GUtility.Me.ScaleObjTo_0_0_1_forLang(new List<GameObject>() { Content });
        BoardBehaviour.SetLayerOnAll(Content, LayerMask.NameToLayer("UI"));
        // Runs after the frame waits, when the text has been refreshed; both cases of the letter
        // are removed.
        if (RemoveCellTM.text.ToLower().Contains("x"))
        {
            RemoveCellTM.text = RemoveCellTM.text.Replace("x", string.Empty);
            RemoveCellTM.text = RemoveCellTM.text.Replace("X", string.Empty);
        }
        bTween.instance.ScaleTo(Content.transform, new Vector3(1, 1, 1), 0.2f, bTween.eLoopType.None, Ease.EaseOutBack, true);
        // Stopping first keeps a single polling loop when the screen is shown again.
        StopCoroutine("ButtonsCoro");
        StartCoroutine("ButtonsCoro");
        yield return StartCoroutine(GameEngine.Wait(0.34f));
        // The layer is taken 0.34 s after the scale-in starts.
        GameEngine.CurrentLayer = "EndGamePowerUps";
    }

    IEnumerator ButtonsCoro()
    {
        while (true)
        {
            // Polled every 0.2 s: with one entry in Undos the undo button is hidden, and with two
            // or more it is shown.
            if (GUtility.Me.CurPMode.Undos.Count < 2)
            {
                undoStepButton.SetActive(false);
            }
            else
            {
                undoStepButton.SetActive(true);
            }

            yield return new WaitForSeconds(0.2f);
        }
    }
}
