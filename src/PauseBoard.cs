/*
 * Shows a pause overlay when the application pauses or resumes during active gameplay, and removes
 * it after a tap. It also drives a separate dimmer fade. The static IsGamePaused flag stays set
 * until the resuming tap is released.
 */
using System.Collections;
using UnityEngine;

public class PauseBoard : MonoBehaviour
{
    public SpriteRenderer backgroundSR;
    public SpriteRenderer dimmerSR;
    public TextMesh resumeTM;

    public static bool IsGamePaused;
    public static bool IsDim;
    bool waitingOnTouchUp;

    public Color pauseColor;
    public Color dimColor;

    public static PauseBoard ins = null;

    void Awake()
    {
        HidePause();
        ins = this; // used by other switch board scripts
    }


    private bool AllowShowPauseBoard()
    {
        // No overlay while the store menu is open.
        if(StoreMenu.ins!=null && StoreMenu.ins.isOpen)
        {
            return false;
        }

        // Allowed on the "Game Play" layer outside the tutorial for non-CellConnect2 modes. For
        // CellConnect2 it is allowed only in its GamePlay state with no game over or popup
        // showing.
        if ( (IxlaVel.Gaming.Engine.GameEngine.CurrentLayer.Equals("Game Play") && !Singleton<GUtility>.Me.PProgress.IsTutorial && Singleton<GUtility>.Me.gameMode != GameModes.CellConnect2)
            ||
            (!CellConnect2.GameOver.isShowed && Singleton<GUtility>.Me.gameMode == GameModes.CellConnect2
                                             && Singleton<CellConnect2.GUtilityForCellConnect2>.Me != null
                                             && Singleton<CellConnect2.GUtilityForCellConnect2>.Me.CurrentGamePlayState == CellConnect2.GameStates.GamePlay
                                             && !CellConnect2.PopUpScript.Instance.IsPopupDisplayed)
                                             )
        {
            return true;
        }

        return false;
    }

    void OnApplicationPause(bool pause)
    {
        
        // Called for both pausing and resuming; when the overlay is not allowed, only the dimmer
        // is cleared.
        if (AllowShowPauseBoard())
        {
            PauseGame();
            return;
        }

        HideDim();
    }

    public void HidePause()
    {
        backgroundSR.gameObject.SetActive(false);
        resumeTM.gameObject.SetActive(false);
        IsGamePaused = false;
        HideDim();
    }


    public static void HideDimmerStatic()
    {
        if (ins != null)
        {
            ins.HidePause();
        }
    }
    void PauseGame()
    {
        IsGamePaused = true;

        backgroundSR.gameObject.SetActive(false);

        // Starting both at zero alpha makes the 0.3 s fade-in begin transparent, rising to 0.8 for
        // the background and 1 for the text.
        bTween.instance.AlphaTo(backgroundSR, 0f, 0f);
        bTween.instance.AlphaTo(resumeTM, 0f, 0f);

        backgroundSR.gameObject.SetActive(true);
        resumeTM.gameObject.SetActive(true);

        bTween.instance.AlphaTo(backgroundSR, 0.8f, 0.3f);
        bTween.instance.AlphaTo(resumeTM, 1f, 0.3f);

        HideDim();
    }

    void UnPause()
    {
        StartCoroutine(UnPauseCoro());
    }

    IEnumerator UnPauseCoro()
    {
        HideDim();

        // Keeps IsGamePaused set until the finger lifts; Update then clears both flags.
        waitingOnTouchUp = true;

        bTween.instance.AlphaTo(backgroundSR, 0f, 0.3f);
        bTween.instance.AlphaTo(resumeTM, 0f, 0.3f);

        yield return new WaitForSeconds(0.3f);

        backgroundSR.gameObject.SetActive(false);
        resumeTM.gameObject.SetActive(false);

        IsDim = false;
    }


    /// <summary>
    /// Fades the dimmer to level over 2 s. Level 0 hides it, and every call is ignored while
    /// paused. The first call starts from alpha 0 and hides the pause overlay.
    /// </summary>
    public void DimScreen(float level)
    {
        if (IsGamePaused)
            return;

        if (level == 0)
        {
            HideDim();
            return;
        }

        if (!IsDim)
        {
            dimmerSR.color = dimColor;
            dimmerSR.gameObject.SetActive(true);
            backgroundSR.gameObject.SetActive(false);
            resumeTM.gameObject.SetActive(false);

            bTween.instance.AlphaTo(dimmerSR, 0f, 0f);

            IsDim = true;
        }

        bTween.instance.AlphaTo(dimmerSR, level, 2);
    }

    public void HideDim()
    {
        IsDim = false;
        dimmerSR.gameObject.SetActive(false);
    }

    void Update()
    {
        if (IsGamePaused)
        {
            // A press starts the fade-out; the release of that press clears the paused state.
            if (Input.GetMouseButtonDown(0))
            {
                UnPause();
            }

            if (waitingOnTouchUp && Input.GetMouseButtonUp(0))
            {
                waitingOnTouchUp = false;
                IsGamePaused = false;
            }
        }
    }
}
