/*
 * Runs the main-menu carousel of mode boards. Touch drags and button taps move a fractional scroll
 * position, and a coroutine started in OnEnable eases that position toward a target each frame,
 * laying the boards out around it. Whenever the rounded position changes, the centred board index
 * is updated and the title, dots, arrows, scores, lock state and play icons are redrawn for it.
 * Board indices are fixed as 0 brawl, 1 classic, 2 CellConnect2 and 3 extreme. SelectMode starts
 * whichever board is centred after a short scale animation during which input is blocked.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
public class ModeChooser : MonoBehaviour
{
    [Serializable]
    public struct ModeSettings
    {
        public GameObject mode;
        public TintHandler playIcon;
        public GarviZoTranslator.TextTranslator highscoreTT;
        public Color titleColor;
        public bool showSubTitle;
    }

    float scrollSpeed = 8f;
    float scaleSpeed = 8f;

    Vector3 selectedVector = new Vector3(1f, 1f, 1f);
    /// <summary>
    /// Scale a started board shrinks to; zero makes it vanish during the start animation.
    /// </summary>
    Vector3 selectedModeSize = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// Scale the locked extreme board dips to before bouncing back to selectedVector.
    /// </summary>
    Vector3 unavailableModeSize = new Vector3(0.8f, 0.8f, 0.8f);
    Vector3 playButtonOffset = new Vector3(0f, 0.6f, -1f);

    public float notSelectedScale = 0.8f;
    public float modeOffsetX = 12f;
    public float modeOffsetY = 6f;
    public float dotsOffsetX = 0.5f;
    /// <summary>
    /// Distance, in boards, below which the easing coroutine treats the scroll as arrived.
    /// </summary>
    public float sensivity = 0.005f;
    /// <summary>
    /// Drag length, in boards, that separates a tap from a swipe in TouchEnded, TargetDeltaMode and
    /// TargetMode.
    /// </summary>
    public float deltaSensivity = 0.05f;

    private IEnumerator smoothMoveToIntIEnumerator;

    /// <summary>
    /// Continuous scroll position in board units; 1.5 means halfway between boards 1 and 2. The
    /// layout is computed from it.
    /// </summary>
    private float selectedMode;
    /// <summary>
    /// Position the scroll eases toward, kept within 0 to modes.Length - 1 by every writer.
    /// </summary>
    private float targetSelectedMode;
    private float deltaPosition;
    /// <summary>
    /// Signed drag accumulated since the current touch began, in board units.
    /// </summary>
    private float deltaPositionInLastTouch;
    /// <summary>
    /// Board currently centred, i.e. selectedMode rounded; GetCurrentBoard exposes it.
    /// </summary>
    int lastSelectedMode;
    /// <summary>
    /// Centred board when the touch began; lets TouchEnded tell whether the drag has already
    /// crossed into another board.
    /// </summary>
    int selectedModeAtBegan;
    bool isTouchOn;
    /// <summary>
    /// Set when a button chose the target, so TouchEnded does not overwrite it.
    /// </summary>
    bool forceTarget;
    /// <summary>
    /// Whether the current touch may scroll; decided once in TouchBegan.
    /// </summary>
    bool scrollEnabled;

    Vector3 notSelectedVector;
    GameObject[] dots;

    public bool IsExtremeModeUnlocked { get { return ModeManager.IsExtremeModeUnlocked; } }

    public ModeSettings[] modes;

    public GameObject dotsParent;
    public GameObject dotPrefab;
    public BrawlBoardHandler brawlBoardHandler;
    public Camera orthoCam;
    public ModeChooserButton[] targetButtons;
    public GameObject lockedExtreme;
    public GameObject unlockedExtreme;
    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject subTitle;
    public GarviZoTranslator.TextTranslator titleTT;
    public GarviZoTranslator.TextTranslator reachXTT;
    public static ModeChooser instance;
    public static Action<int> eventBoardChanged;

    public int GetCurrentBoard { get { return lastSelectedMode; } }

    /// <summary>
    /// Static so it survives the chooser being recreated; set when a brawl starts so the next Awake
    /// centres board 0 again.
    /// </summary>
    private static bool wasBrawlSelected = false;

    void Awake()
    {
        instance = this;

        notSelectedVector = new Vector3(notSelectedScale, notSelectedScale, notSelectedScale);
        InitModes();
        // GetCurrentMode reads curMode before it is reset below, so returning from CellConnect2
        // still centres board 2 while curMode itself becomes Classic.
        GetCurrentMode();
        if (GUtility.Me.curMode == GameModes.CellConnect2)
        {
            // Set board to classic mode if cell connect 2 was selected.
            GUtility.Me.curMode = GameModes.Classic;
        }

        // Position, target and centred board start equal, so the coroutine has nothing to animate
        // on the first enable.
        selectedMode = lastSelectedMode;
        targetSelectedMode = selectedMode;

        UpdateSelectModeButton();
        InstantReposition();
    }

    private void GetCurrentMode ()
    {
        if(wasBrawlSelected)
        {
            lastSelectedMode = 0;
            wasBrawlSelected = false;
        }
        else
        {
            // Maps the running game mode to its board; Challenge lands on the extreme board 3, and
            // any unlisted mode on board 0.
            switch (GUtility.Me.curMode)
            {
                case GameModes.Classic:
                    lastSelectedMode = 1;
                    break;
                case GameModes.Challenge:
                    lastSelectedMode = 3;
                    break;
                case GameModes.CellConnect2:
                    lastSelectedMode = 2;
                    break;
                default:
                    lastSelectedMode = 0;
                    break;
            }
        }
    }

    void InitModes()
    {
        for (int i = 0; i < modes.Length; ++i)
        {
            // Initial placement while selectedMode is still 0; Awake lays the boards out again
            // with InstantReposition once the real selection is known.
            modes[i].mode.transform.localPosition = new Vector3((i - selectedMode) * modeOffsetX, -Mathf.Abs(i - selectedMode) * modeOffsetY, Mathf.Abs(i - selectedMode) * 0.1f);            
        }

        dots = new GameObject[modes.Length];
        for (int i = 0; i < dots.Length; ++i)
        {
            // Each prefab instance holds the toggled dot as child 0; the instance itself is what
            // gets positioned.
            GameObject go = Instantiate(dotPrefab, dotsParent.transform);
            dots[i] = go.transform.GetChild(0).gameObject;
            // Centres the dot row on its parent: with four dots and dotsOffsetX 0.5, x is -0.75,
            // -0.25, 0.25 and 0.75.
            dots[i].transform.parent.localPosition = new Vector3((i - (dots.Length - 1) / 2f) * dotsOffsetX, 0f, 0f);
        }
    }

    void OnEnable()
    {
        // Brawl data is refreshed first, because the lock, score and brawl-info updates that
        // follow draw on it.
        BrawlsDataHandler.instance.UpdateBrawlsData(false);
        UpdateLocks();
        UpdateScores();
        brawlBoardHandler.UpdateBrawlInfos();
        UpdateSelectModeButton();
        InputHandler.OnTouchBegan += TouchBegan;
        InputHandler.OnTouchMoved += TouchMoved;
        InputHandler.OnTouchEnded += TouchEnded;

        BrawlsDataHandler.OnStatsUpdate += OnStatsUpdate;

        // A fresh enumerator is kept so OnDisable stops this exact coroutine; re-enabling starts a
        // new one.
        smoothMoveToIntIEnumerator = SmoothMoveToInt();
        StartCoroutine(smoothMoveToIntIEnumerator);
    }

    void OnDisable()
    {
        BrawlsDataHandler.SetPreviousRanks();
        InputHandler.OnTouchBegan -= TouchBegan;
        InputHandler.OnTouchMoved -= TouchMoved;
        InputHandler.OnTouchEnded -= TouchEnded;

        BrawlsDataHandler.OnStatsUpdate -= OnStatsUpdate;

        StopCoroutine(smoothMoveToIntIEnumerator);
    }

    public void OnStatsUpdate ()
    {
        brawlBoardHandler.UpdateBrawlInfos();

        UpdatePlayButton();
    }

    /// <summary>
    /// Jumps straight to board 0 with no easing; does nothing if modes is unset.
    /// </summary>
    public void ResetSelectedMode()
    {
        if (modes != null)
        {
            selectedMode = 0;
            targetSelectedMode = selectedMode;
            lastSelectedMode = 0;

            UpdateSelectModeButton();
            InstantReposition();
        }
    }

    void TouchBegan(bool isGUIHit)
    {
        // Only presses inside a band between a fifth and five sixths of the screen height can
        // scroll. On a 1080-pixel screen that is y 216 to 900, using integer division.
        if (Input.mousePosition.y > Screen.height / 5 && Input.mousePosition.y < Screen.height * 5 / 6)
        {
            // A press that starts on a button with ignoreScroll set never scrolls.
            if (InputHandler.beganButton != null)
            {
                scrollEnabled = !InputHandler.beganButton.ignoreScroll;
            }
            else
            {
                scrollEnabled = true;
            }
        }
        else
        {
            scrollEnabled = false;
        }

        isTouchOn = true;
        // Each touch clears the forced target and the accumulated drag, and remembers the centred
        // board for TouchEnded.
        forceTarget = false;
        deltaPositionInLastTouch = 0;
        selectedModeAtBegan = lastSelectedMode;
    }

    void TouchMoved(Vector3 deltaPos)
    {
        if (scrollEnabled)
        {
            // Adding half the screen size measures the screen drag from the view's centre, so the
            // resulting world x equals the drag width in world units when the camera sits at x 0.
            float delta = orthoCam.ScreenToWorldPoint(deltaPos + new Vector3(Screen.width / 2, Screen.height / 2, 0)).x;
            // Converts world units to boards: with modeOffsetX 12, a 3-unit drag gives 3 * 4 / 12
            // = 1 board.
            delta = delta * 4f / modeOffsetX;

            targetSelectedMode += delta;
            deltaPositionInLastTouch += delta;
            targetSelectedMode = Mathf.Clamp(targetSelectedMode, 0, modes.Length - 1);
        }
    }

    void TouchEnded(bool isGUIHit)
    {
        isTouchOn = false;

        // A target forced by a button tap takes priority over the swipe rules.
        if (!forceTarget && scrollEnabled)
        {
            // A swipe longer than deltaSensivity that has not yet changed the centred board still
            // advances one board in the drag direction: selectedMode 1.2 with a +0.1 drag gives
            // Round(2.2) = 2. Otherwise the nearest board is kept.
            if (Mathf.Abs(deltaPositionInLastTouch) > deltaSensivity && selectedModeAtBegan == lastSelectedMode)
            {
                targetSelectedMode = Mathf.Clamp(Mathf.Round(selectedMode + Mathf.Sign(deltaPositionInLastTouch)), 0, modes.Length - 1);
            }
            else
            {
                targetSelectedMode = Mathf.Round(selectedMode);
            }
        }
    }

    public void SelectMode(bool tryBuy = true)
    {
        // Acts on the centred board; board 0 does nothing when no brawl is available.
        switch (lastSelectedMode)
        {
            case 0:
                if (BrawlsDataHandler.IsBrawlAvailable())
                {
                    wasBrawlSelected = true;
                    StartCoroutine(StartBrawlMode(BrawlsDataHandler.mode, 0));
                }
                break;

            case 1:
                StartCoroutine(StartClassicMode());
                break;

            case 3:

                if (IsExtremeModeUnlocked)
                {
                    StartCoroutine(StartExtremeMode());
                }
                else
                {
                    StartCoroutine(ShowExtremeModeUnlock());
                }
                break;

            case 2:
                StartCoroutine(StartCellConnect2());

                break;
        }
    }

    /// <summary>
    /// Blocks input, shrinks the board to zero over 0.1 s, then waits in real time, so the wait
    /// ends even when Time.timeScale is 0. Input is re-enabled before the mode starts.
    /// </summary>
    IEnumerator StartClassicMode()
    {
        InputHandler.inputsEnabled = false;

        bTween.instance.ScaleTo(modes[1].mode.transform, selectedModeSize, 0.1f, bTween.eLoopType.None, Ease.Linear, true);
        // we do this to wait some time so user can see scaling on selected mode
        yield return new WaitForSecondsRealtime(0.1f);

        InputHandler.inputsEnabled = true;

        GUtility.Me.StartClassicMode();
    }


    /// <summary>
    /// Same sequence for board modeBoardNumber, passing brawlNumber on to the game starter.
    /// </summary>
    IEnumerator StartBrawlMode(int brawlNumber, int modeBoardNumber)
    {
        InputHandler.inputsEnabled = false;

        bTween.instance.ScaleTo(modes[modeBoardNumber].mode.transform, selectedModeSize, 0.1f, bTween.eLoopType.None, Ease.Linear, true);
        // we do this to wait some time so user can see scaling on selected mode
        yield return new WaitForSecondsRealtime(0.1f);

        InputHandler.inputsEnabled = true;

        GUtility.Me.StartBrawlMode(brawlNumber);
    }

    IEnumerator StartCellConnect2()
    {
        InputHandler.inputsEnabled = false;

        bTween.instance.ScaleTo(modes[2].mode.transform, selectedModeSize, 0.1f, bTween.eLoopType.None, Ease.Linear, true);
        // we do this to wait some time so user can see scaling on selected mode
        yield return new WaitForSecondsRealtime(0.1f);

        InputHandler.inputsEnabled = true;

        GUtility.Me.StartCellConnect2();
    }

    /// <summary>
    /// Locked extreme board: pulses to 0.8 scale and back in two 0.05 s steps, then opens the
    /// unlock screen, passing "MainMenu".
    /// </summary>
    IEnumerator ShowExtremeModeUnlock()
    {
        InputHandler.inputsEnabled = false;

        bTween.instance.ScaleTo(modes[3].mode.transform, unavailableModeSize, 0.05f, bTween.eLoopType.None, Ease.Linear, true);
        yield return new WaitForSecondsRealtime(0.05f);
        bTween.instance.ScaleTo(modes[3].mode.transform, selectedVector, 0.05f, bTween.eLoopType.None, Ease.Linear, true);
        yield return new WaitForSecondsRealtime(0.05f);

        InputHandler.inputsEnabled = true;

        ScreenExtremeMode.Me.ShowScreen("MainMenu");
    }

    public IEnumerator StartExtremeMode()
    {
        InputHandler.inputsEnabled = false;

        bTween.instance.ScaleTo(modes[3].mode.transform, selectedModeSize, 0.1f, bTween.eLoopType.None, Ease.Linear, true);
        // we do this to wait some time so user can see scaling on selected mode
        yield return new WaitForSecondsRealtime(0.1f);

        InputHandler.inputsEnabled = true;

        GUtility.Me.StartExtremeMode();
    }

    /// <summary>
    /// Tap-only: ignored if the last touch was a swipe. A deltaMode of 0 starts the centred mode;
    /// otherwise the target moves by deltaMode boards, e.g. board 3 with +1 clamps to 3 when there
    /// are four boards.
    /// </summary>
    public void TargetDeltaMode(int deltaMode)
    {
        if (Mathf.Abs(deltaPositionInLastTouch) < deltaSensivity)
        {
            if(deltaMode == 0)
                SelectMode();
            targetSelectedMode = Mathf.Clamp(lastSelectedMode + deltaMode, 0, modes.Length - 1);
            forceTarget = true;
        }
    }

    /// <summary>
    /// Jumps the target to an absolute board, under the same tap-only rule.
    /// </summary>
    public void TargetMode(int target)
    {
        if (Mathf.Abs(deltaPositionInLastTouch) < deltaSensivity)
        {
            targetSelectedMode = Mathf.Clamp(target, 0, modes.Length - 1);
            forceTarget = true;
        }
    }

    public void UpdateLocks()
    {
        if (IsExtremeModeUnlocked)
        {
            lockedExtreme.SetActive(false);
            unlockedExtreme.SetActive(true);
            // Shows the larger of the current and best extreme-progress score, Modes[1] in player
            // progress.
            string highScore = GUtility.Me.PProgress.Modes[1].Score > GUtility.Me.PProgress.Modes[1].BestScore ? GUtility.Me.PProgress.Modes[1].Score.ToString() : GUtility.Me.PProgress.Modes[1].BestScore.ToString();
            modes[3].highscoreTT.Refresh("<color=#ffa500ff>" + highScore + "</color>");
        }
        else
        {
            lockedExtreme.SetActive(true);
            unlockedExtreme.SetActive(false);
            // ScoreToUnlockExtreme is formatted with Icelandic culture, which groups thousands
            // with periods: 25000 shows as 25.000.
            reachXTT.Refresh("<color=#ffa500ff>" + string.Format(new CultureInfo("is-IS"), "{0:N0}", ModeManager.Me.ScoreToUnlockExtreme) + "</color>");
        }
    }

    void UpdateScores()
    {
        // The classic board shows progress slot 0, picking the larger of the current and best
        // scores.
        string highScore = GUtility.Me.PProgress.Modes[0].Score > GUtility.Me.PProgress.Modes[0].BestScore ? GUtility.Me.PProgress.Modes[0].Score.ToString() : GUtility.Me.PProgress.Modes[0].BestScore.ToString();
        modes[1].highscoreTT.Refresh("<color=#ffa500ff>" + highScore + "</color>");
        // The CellConnect2 board shows its classic high score, or 0 when that score is not
        // positive.
        if (CellConnect2.HighscoreHandler.GetClassicHighScore() > 0)
        {
            modes[2].highscoreTT.Refresh("<color=#ffa500ff>" + CellConnect2.HighscoreHandler.GetClassicHighScore() + "</color>");
        }
        else
        {
            modes[2].highscoreTT.Refresh("<color=#ffa500ff>" + 0 + "</color>");
        }
    }

    void UpdateSelectModeButton()
    {
        // Everything here keys off lastSelectedMode, so callers must update it before calling.
        int mode = lastSelectedMode;
        for (int i = 0; i < dots.Length; ++i)
        {
            if (i == mode)
                dots[i].SetActive(true);
            else
                dots[i].SetActive(false);
        }

        subTitle.SetActive(modes[mode].showSubTitle);
        titleTT.GetComponent<TextMesh>().color = modes[mode].titleColor;

        if (eventBoardChanged != null)
            eventBoardChanged(mode);

        // Sets the title's localisation key per board; the classic and extreme boards also refresh
        // their score text.
        switch (mode)
        {
            case 0:
                titleTT.key = "BrawlTitle";
                titleTT.Refresh();
                break;
            case 1:
                titleTT.key = "classic";
                titleTT.Refresh();
                UpdateScores();
                break;
            case 3:
                titleTT.key = "extreme";
                titleTT.Refresh();
                UpdateLocks();
                break;
            case 2:
                titleTT.key = "BlockLockTitle";
                titleTT.Refresh();
                break;
        }

        // The arrows hide at the ends of the carousel.
        leftArrow.SetActive(mode > 0);
        rightArrow.SetActive(mode < modes.Length - 1);

        UpdatePlayButton();
    }

    void UpdatePlayButton()
    {
        for (int i = 0; i < modes.Length; ++i)
        {
            // Only the centred board's play icon fades in, and only when its mode can start; every
            // other icon fades out over 0.2 s.
            modes[i].playIcon.AlphaTo(i == lastSelectedMode && IsModeAvailable(i) ? 1f : 0f, 0.2f);
        }
    }

    /// <summary>
    /// Brawl needs an available brawl and extreme needs the unlock; the other boards are always
    /// playable.
    /// </summary>
    bool IsModeAvailable(int mode)
    {
        switch (mode)
        {
            case 0:
                return BrawlsDataHandler.IsBrawlAvailable();
            case 3:
                return IsExtremeModeUnlocked;
            default:
                return true;
        }
    }

    /// <summary>
    /// Per-frame layout: scale eases toward full size for the centred board and notSelectedScale
    /// for the others, while position follows the fractional selectedMode directly. With the
    /// defaults, selectedMode 1.5 puts board 3 at x -18, y -9, z 0.15.
    /// </summary>
    void Reposition()
    {
        for (int i = 0; i < modes.Length; ++i)
        {
            modes[i].mode.transform.localScale = Vector3.Lerp(modes[i].mode.transform.localScale, i == lastSelectedMode ? selectedVector : notSelectedVector, Time.deltaTime * scaleSpeed);
            float offset = (selectedMode - i) * modeOffsetX;
            modes[i].mode.transform.localPosition = new Vector3(offset, -Mathf.Abs(selectedMode - i) * modeOffsetY, Mathf.Abs(selectedMode - i) * 0.1f);
        }
    }

    /// <summary>
    /// Same layout as Reposition, but the scale is set at once.
    /// </summary>
    void InstantReposition()
    {
        for (int i = 0; i < modes.Length; ++i)
        {
            modes[i].mode.transform.localScale = (i == lastSelectedMode ? selectedVector : notSelectedVector);
            float offset = (selectedMode - i) * modeOffsetX;
            modes[i].mode.transform.localPosition = new Vector3(offset, -Mathf.Abs(selectedMode - i) * modeOffsetY, Mathf.Abs(selectedMode - i) * 0.1f);
        }
    }

    /// <summary>
    /// Runs every frame while enabled. Without a touch it eases toward the rounded target and snaps
    /// exactly within sensivity; during a touch it follows the raw target so the boards track the
    /// finger. A lerp factor of deltaTime * 8 closes about 13% of the gap per frame at 60 fps.
    /// </summary>
    IEnumerator SmoothMoveToInt ()
    {
        while (true)
        {
            if (!isTouchOn)
            {
                if (Mathf.Abs(selectedMode - targetSelectedMode) > sensivity)
                {
                    selectedMode = Mathf.Lerp(selectedMode, Mathf.Round(targetSelectedMode), Time.deltaTime * scrollSpeed);

                    if (Mathf.RoundToInt(selectedMode) != lastSelectedMode) // this just must happen when ini and end value are different
                    {
                        int lastSelectedModeCopy = lastSelectedMode;
                        // Crossing a halfway point changes the centred board, refreshes the UI and
                        // plays the move sound.
                        lastSelectedMode = (int)Mathf.Round(selectedMode);

                        UpdateSelectModeButton();

                        int delta = lastSelectedMode - lastSelectedModeCopy;
                        if (delta != 0)
                        {
                            SFX.Me.AudioPlaySFX(SFXType.MainMenuModeBoardMove);
                        }
                    }

                    // The snap ends the easing: afterwards the gap is 0, so the outer check skips
                    // all work until the target moves.
                    if (Mathf.Abs(selectedMode - Mathf.RoundToInt(targetSelectedMode)) < sensivity)
                    {
                        selectedMode = Mathf.Round(targetSelectedMode);
                        InstantReposition();
                    }
                    else
                    {
                        Reposition();
                    }
                }
            }
            else
            {
                // While touching there is no snap, so the position can rest between boards.
                if (Mathf.Abs(selectedMode - targetSelectedMode) > sensivity)
                {
                    selectedMode = Mathf.Lerp(selectedMode, targetSelectedMode, Time.deltaTime * scrollSpeed);

                    if (Mathf.RoundToInt(selectedMode) != lastSelectedMode) // this just must happen when ini and end value are different
                    {
                        int lastSelectedModeCopy = lastSelectedMode;
                        lastSelectedMode = (int)Mathf.Round(selectedMode);

                        UpdateSelectModeButton();

                        int delta = lastSelectedMode - lastSelectedModeCopy;
                        if (delta != 0)
                        {
                            SFX.Me.AudioPlaySFX(SFXType.MainMenuModeBoardMove);
                        }
                    }

                    Reposition();
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
