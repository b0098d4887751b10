/*
 * Drives a two-page menu board that switches between classic and extreme mode. Arrow notifications
 * flip a static flag, and SetCurrentMode redraws the board from that flag: the arrows, page dots,
 * mode containers, title key and best-score text, followed by a short shrink-and-restore
 * animation. Start notifications pulse the board, wait 0.2 s, then hand off to GUtility. Because
 * the flag is static, the chosen page is shared by every instance, and OnEnable reapplies it
 * whenever the board reappears.
 */
using System.Collections;
using GarviZoTranslator;
using UnityEngine;

public class ChooseModeBoard : MonoBehaviour
{
    public GameObject leftArrowContainer;
    public GameObject rightArrowContainer;
    public GameObject leftArrowInactive;
    public GameObject rightArrowInactive;
    public GameObject leftArrowActive;
    public GameObject rightArrowActive;
    public GameObject classicModeContainer;
    public GameObject extremeModeLockedContainer;
    public GameObject extremeModeUnlockedContainter;
    public GameObject boardsContainer;

    public TextTranslator titleTT;
    public TextTranslator highscoreClassicModeTT;
    public TextTranslator highScoreExtremeModeTT;
    public TextTranslator reachXTT;

    public GameObject dot1Active;
    public GameObject dot2Active;
    
    /// <summary>
    /// Starts as true, so the first display shows the classic page. Only the arrow handlers change
    /// it afterwards.
    /// </summary>
    private static bool isClassicMode = true;

    /// <summary>
    /// Returns true in every case. The code in this class checks
    /// ModeManager.IsExtremePersistentUnlocked instead of this property.
    /// </summary>
    public bool IsExtremeModeUnlocked
    {
        get { return true;}
    }
    
    private void Start()
    {
        // Registers this board for four notification names, and each name matches a handler method
        // in this class.
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "MainMenuLeftArrow");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "MainMenuRightArrow");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "StartClassicMode");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "StartExtremeMode"); 
    }

    private IEnumerator StartClassicMode(ButtonEventArgs args)
    {
        // The pulse is skipped while the board is hidden, but the delay and the mode start still
        // run.
        if (this.gameObject.activeInHierarchy)
        {
            bTween.instance.ScaleTo(boardsContainer.transform, new Vector3(0.8f, 0.8f), 0.2f,
                bTween.eLoopType.PingPong, Ease.EaseOutBack, true);
        }

        // The wait matches the 0.2 s tween, so the mode starts after the pulse has played.
        yield return new WaitForSeconds(0.2f);
        GUtility.Me.StartClassicMode();
    }

    private IEnumerator StartExtremeMode(ButtonEventArgs args)
    {
        // When extreme mode is still locked, the coroutine ends without doing anything, so
        // pressing start on the locked page has no effect.
        if (ModeManager.IsExtremePersistentUnlocked)
        {
            if (this.gameObject.activeInHierarchy)
            {
                bTween.instance.ScaleTo(boardsContainer.transform, new Vector3(0.8f, 0.8f), 0.2f,
                    bTween.eLoopType.PingPong, Ease.EaseOutBack, true);
            }

            yield return new WaitForSeconds(0.2f);
            GUtility.Me.StartExtremeMode();
        }
    }

    public void MainMenuLeftArrow(ButtonEventArgs args)
    {
        // If the board is already on the classic page, the handler returns early, so a repeated
        // press neither redraws nor replays the animation.
        if (isClassicMode)
            return;

        isClassicMode = true;
        SetCurrentMode();
    }

    public void MainMenuRightArrow(ButtonEventArgs args)
    {
        if (!isClassicMode)
            return;

        isClassicMode = false;
        SetCurrentMode();
    }

    private void OnEnable()
    {
        SetCurrentMode();
    }

    private void SetCurrentMode()
    {
        // All four arrow objects are cleared first, so each branch only has to turn on one
        // inactive arrow and one active arrow.
        leftArrowInactive.SetActive(false);
        rightArrowInactive.SetActive(false);

        leftArrowActive.SetActive(false);
        rightArrowActive.SetActive(false);

        if (isClassicMode)
        {
            // On the classic page there is nothing further to the left, so the left arrow shows as
            // inactive and the right arrow as active.
            leftArrowInactive.SetActive(true);
            rightArrowActive.SetActive(true);

            dot1Active.SetActive(true);
            dot2Active.SetActive(false);

            classicModeContainer.SetActive(true);
            extremeModeLockedContainer.SetActive(false);
            extremeModeUnlockedContainter.SetActive(false);

            titleTT.key = "classic";
            titleTT.Refresh();

            // Modes[0] holds the classic best score and Modes[1] the extreme one. The score is
            // wrapped in a rich-text colour tag.
            highscoreClassicModeTT.Refresh("<color=#ffa500ff>" + GUtility.Me.PProgress.Modes[0].BestScore.ToString() +
                                           "</color>");
        }
        else
        {
            rightArrowInactive.gameObject.SetActive(true);
            leftArrowActive.SetActive(true);

            dot1Active.SetActive(false);
            dot2Active.SetActive(true);

            classicModeContainer.SetActive(false);
            // Both extreme containers are hidden first, and then only the one that matches the
            // persistent unlock state is shown.
            extremeModeLockedContainer.SetActive(false);
            extremeModeUnlockedContainter.SetActive(false);
            titleTT.key = "extreme";
            titleTT.Refresh();
            if (ModeManager.IsExtremePersistentUnlocked)
            {
                extremeModeUnlockedContainter.SetActive(true);
                highScoreExtremeModeTT.Refresh("<color=#ffa500ff>" +
                                               GUtility.Me.PProgress.Modes[1].BestScore.ToString() + "</color>");
            }
            else
            {
                // While extreme mode is locked, the page shows a fixed target value in the same
                // colour markup instead of a best score.
                reachXTT.Refresh("<color=#ffa500ff>" + 300000 + "</color>");
                extremeModeLockedContainer.SetActive(true);
            }
        }

        // The dots animate with a deeper shrink (0.5) than the board (0.9).
        StartCoroutine(AnimCoro(boardsContainer.transform));
        StartCoroutine(AnimCoro(dot1Active.transform, 0.5f));
        StartCoroutine(AnimCoro(dot2Active.transform, 0.5f));
    }

    /// <summary>
    /// Scales the transform down to scaleDown over time seconds, then back to 1 over the same time.
    /// With the defaults it goes to 0.9 over 0.1 s and returns to 1 over another 0.1 s.
    /// </summary>
    private IEnumerator AnimCoro(Transform tran, float scaleDown = 0.9f, float time = 0.1f)
    {
        bTween.instance.ScaleTo(tran, new Vector3(scaleDown, scaleDown), time, bTween.eLoopType.None, Ease.Linear,
            true);
        yield return new WaitForSeconds(time);
        bTween.instance.ScaleTo(tran, new Vector3(1f, 1f), time, bTween.eLoopType.None, Ease.Linear, true);
    }
}
