/*
 * Runs the hexagonal number board: it builds one tile object per cell over a Game model, restores
 * or starts a round, drops queued random values into free cells, moves a chosen value along a
 * PathFind path, and merges a connected group of four equal values into one cell worth four times
 * as much. Both player selections and the bot's go through OnTileSelected, which fills GamePieces
 * with a start and a destination. OnGameStateChanged then finds the path, AnimateMove plays it,
 * CellJointCountCombinationCheck merges, and when nothing merged FillGrid places the queue and
 * GetRand builds the next one. Boards are saved as comma lists through GenData2Save and SaveData,
 * and outside the tutorial every changed board also becomes an undo snapshot. IsMoving and
 * GameEngine.CurrentLayer hold input back while coroutines run, and those coroutines share fields
 * such as nextCells, combi, GamePieces and isNoEnoughEmptyCell, so their order matters.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Model;
using PathFind;
using IxlaVel.Gaming.Engine;
using System.Linq;
using GarviZoTranslator;
using IxlaVel.Gaming.Engine.Notifications;
using UnityEngine;

/// <summary>
/// Scene singleton: Awake assigns Me, and other code reaches the board through BoardBehaviour.Me.
/// </summary>
public class BoardBehaviour : Singleton<BoardBehaviour>
{
    /// <summary>
    /// Row pitch in local units. GetWorldCoordinates multiplies the row index by it and shifts even
    /// columns down by half of it.
    /// </summary>
    [NonSerialized]
    public const float SPACING = 1.1f;

    [NonSerialized]
    public const int MATCH = 4;

    /// <summary>
    /// Index into GUtility.BotTypes. FilterMoveResult reads the combination comparer's type name
    /// from that entry.
    /// </summary>
    private const int COMB_SELCTION = 0;

    /// <summary>
    /// Index into GUtility.BotTypes. FilterMoveResult reads the non-combination comparer's type
    /// name from that entry.
    /// </summary>
    private const int NCOMB_SELCTION = 0;

    private const int BM_SELCTION = 0;

    /// <summary>
    /// Bot profile index used throughout the AI region for timing tiers and chain rules.
    /// </summary>
    private const int AI_INDEX = 0;

    /// <summary>
    /// Current selection. It is empty, or holds the start point, or holds the start and then the
    /// destination. OnTileSelected resets it once it holds two, and GetPath and ShowBlockEffect
    /// read First and Last.
    /// </summary>
    [NonSerialized]
    public List<GamePiece> GamePieces = new List<GamePiece>();

    /// <summary>
    /// Values produced by GetRand that are not yet placed. FillGrid consumes them from index 0, and
    /// SetUndo copies them into each snapshot.
    /// </summary>
    private List<RandValueInfo> nextCells = new List<RandValueInfo>();

    /// <summary>
    /// World points of the move being animated. DrawPath rebuilds it for each move through
    /// CreatePathArray.
    /// </summary>
    private List<Vector3> numberMovePath = new List<Vector3>();

    /// <summary>
    /// Objects that CreateBoard instantiates from the mode's AddonsPrefabs. ClearAddons destroys
    /// them, so a restart does not leave the previous copies behind.
    /// </summary>
    private List<GameObject> modeTempAddons = new List<GameObject>();

    /// <summary>
    /// Tutorial step indices on which a handled selection in OnTileSelected calls TutorialStep
    /// right away.
    /// </summary>
    private List<int> tutNextStepOnEnd = new List<int>
    {
        0,
        3,
        5,
        8,
        10,
        12,
        13
    };

    /// <summary>
    /// Raised with column, row, value and the animate flag that was passed to SetValue. FillData
    /// raises it with false when restoring cells, and FillGrid raises it with true when spawning a
    /// cell.
    /// </summary>
    public Action<int, int, int, bool> OnTileSpawn;

    /// <summary>
    /// Raised at the end of CreateBoard, after tiles, holes and addons exist.
    /// </summary>
    public Action OnBoardCreate;

    /// <summary>
    /// Raised by ClearGame after the tile objects have been destroyed.
    /// </summary>
    public Action OnBoardDestroy;

    /// <summary>
    /// Tile objects indexed [column, row]. The array is null between ClearGame and CreateBoard,
    /// which is why the loops here test it before touching cells.
    /// </summary>
    private GameObject[,] _gameBoard;

    /// <summary>
    /// Board model created together with _gameBoard. Its tiles carry the Filled/Empty status used
    /// by neighbour queries, free-cell counts and path finding.
    /// </summary>
    private Game _game;

    private float shakeAmount;

    private float shakeTime;

    private float downSpeed;

    /// <summary>
    /// Read together with IsTurn by CheckIsTakeBotMove to decide whether the bot may act. GameOver
    /// and ReStartGame clear it.
    /// </summary>
    [HideInInspector]
    public bool IsBotTurn;

    /// <summary>
    /// Last generated value, kept across GetRand calls, so a newly generated value never equals the
    /// one generated just before it.
    /// </summary>
    private int lastGen = 0;

    /// <summary>
    /// Index into the mode's TutorialValues. ReStartGame sets it to -1 so the first TutorialStep
    /// call lands on step 0.
    /// </summary>
    private int tutCurStep = 0;

    /// <summary>
    /// Number of values the last GetRand produced. Callers compare GenMatch with it to decide
    /// whether the preview must be rebuilt.
    /// </summary>
    private int lastGenNoCount = 0;

    /// <summary>
    /// Counts GetRand runs. The power help screen is offered only once this is above 1.
    /// </summary>
    private int firstRand = 0;

    /// <summary>
    /// Busy flag set during setup, moves and the block effect. OnTileSelected ignores selections
    /// and the bot waits while it is true.
    /// </summary>
    [NonSerialized]
    public bool IsMoving;

    /// <summary>
    /// Destination of the move in progress. SelectDestinationTile sets it, AnimateMove fills it,
    /// and ClearGame nulls it.
    /// </summary>
    private TileBehaviour destinationTile;

    /// <summary>
    /// Origin of the move in progress. SelectStartTile sets it, and AnimateMove empties it once the
    /// flight starts.
    /// </summary>
    private TileBehaviour startTile;

    private string[] savedDataArray;

    private int width;

    private int height;

    /// <summary>
    /// Counts values generated without a MinEmptyTileToGen limit since the last limited value was
    /// accepted. GetRand compares it with MinTileBeforeThis and resets it to 0 on acceptance.
    /// </summary>
    private float ratio16_32Count = 0f;

    /// <summary>
    /// Status of the start tile, saved by AnimateMove before the tile is emptied and then handed to
    /// the destination.
    /// </summary>
    private TileStatus sTileStatus;

    /// <summary>
    /// Tile keys already visited by the current merge check, seeded with the checked tile itself.
    /// </summary>
    private List<string> mergeCheckVisited;

    private UndoData ud;

    /// <summary>
    /// NoUserStart shows its message only while this is false.
    /// </summary>
    private bool isUserFind;

    public Camera GPCam;

    public Camera HUDCam;

    [Space(5f)]
    public TintHandler GPBGTint;

    [Space(5f)]
    public ShakeObject[] ShakeCams;

    public GameObject BlockMsgTopParGObj;

    public GameObject BlockMsgBottomParGObj;

    public TextMesh BlockMsgBottom;

    public TextTranslator BlockMsgBottomTT;

    [Space(5f)]
    public GameObject Tile;

    public Transform Parrent;

    public Material CellMaterial;

    public exSpriteFont NextVals;

    [Space(5f)]
    public TextTranslator TutoEndTitleTT;

    public TextTranslator TutoEndMsgTT;

    public TextMesh PowerClearText;

    public TextMesh PowerHelpTitle;

    public TextMesh PowerHelpMsg;

    public TextMesh PowerHelpOKBtn;

    [Space(5f)]
    public TextTranslator PowerHelpTitleTT;

    public TextTranslator PowerHelpMsgTT;

    public TextTranslator PowerHelpOKBtnTT;

    public TextTranslator BrawlHelpTitleTT;

    public TextTranslator BrawlHelpMsgTT;

    public TextTranslator BrawlHelpOKBtnTT;

    [Space(5f)]
    public TextMesh UndoCost;

    public SpriteRenderer UndoCostCoinImage;

    public TextMesh UndoPowerCoinB;

    [Space(5f)]
    public TextMesh PowerUndoTitle;

    public TextMesh PowerUndoMsg;

    public TextMesh PowerUndoYesBtn;

    public TextMesh PowerUndoNoBtn;

    [Space(5f)]
    public TextTranslator PowerUndoTitleTT;

    public TextTranslator PowerUndoMsgTT;

    public TextTranslator PowerUndoYesBtnTT;

    public TextTranslator PowerUndoNoBtnTT;

    [Space(5f)]
    public TextMesh PowerCost;

    public SpriteRenderer PowerCostCoinImage;

    public TextMesh RemovePowerCoinB;

    [Space(5f)]
    public TextMesh PowerRemoveTitle;

    public TextMesh PowerRemoveMsg;

    public TextMesh PowerRemoveYesBtn;

    public TextMesh PowerRemoveNoBtn;

    [Space(5f)]
    public TextTranslator PowerRemoveTitleTT;

    public TextTranslator PowerRemoveMsgTT;

    public TextTranslator PowerRemoveYesBtnTT;

    public TextTranslator PowerRemoveNoBtnTT;

    [Space(5f)]
    public GameObject TutHand;

    public Button UndoButtonObj;

    public GameObject PowerIcon;

    public ParticleSystem HexRipple;

    [Space(5f)]
    public AudioClip FallSound;

    public AudioClip NumberMoveSound;

    public AudioClip ClassicGameOverSound;

    public AudioClip ExtremeGameOverSound;

    [Space(20f)]
    public bool IsTurn;

    public GameObject MPSettingButton;

    [Space(5f)]
    public PowerManager TurnMine;

    public GameObject TurnMineParent;

    public PowerManager TurnUser2nd;

    public GameObject TurnUser2ndParent;

    [Space(5f)]
    public TextMesh ScoreMine;

    public TextMesh ScoreUser2nd;

    public TextMesh NameMine;

    public TextMesh NameUser2nd;

    [Space(5f)]
    public GameObject MPEffectScore;

    [Space(10f)]
    public GameObject MPStausWindow;

    public TextMesh MPStatusText;

    public TextMesh MPReasonText;

    [Space(5f)]
    public TextTranslator MPStatusTextTT;

    public TextTranslator MPReasonTextTT;

    [Space(5f)]
    public GameObject MPMessages;

    public Renderer MPMessageBGRnd;

    public SpriteRenderer MPMessgeBG;

    public SpriteRenderer MPMessgeBGShadow;

    public TextMesh MPMesCenter;

    public TextTranslator MPMesCenterTT;

    /// <summary>
    /// GetAITiming compares MyScore − OpScore against each timing tier's Score4Dif.
    /// </summary>
    [HideInInspector]
    public float OpScore;

    [HideInInspector]
    public float MyScore;

    public AudioClip GameLostSound;

    public AudioClip GameWinSound;

    public AudioClip RoundStart;

    public AudioClip RoundEnd;

    /// <summary>
    /// Set when a power is bought from the full-board prompt. The next GetRand then skips the
    /// board-full check once and clears the flag; ReStartGame also clears it.
    /// </summary>
    private bool gameReturnAfterPowerUpsScreen;

    private DateTime pauseStart;

    private DateTime pauseEnd;

    /// <summary>
    /// Set by SendPauseInfo together with pauseStart.
    /// </summary>
    public bool IsPausedByMP;

    /// <summary>
    /// True while SetCellDullForTutorial has faded the other cells. The next TutorialStep restores
    /// them before deciding whether to dim again.
    /// </summary>
    private bool isCellDull = false;

    /// <summary>
    /// Set when a tutorial message is shown. Update hides the message on the next touch release and
    /// clears this flag.
    /// </summary>
    private bool isTutorialPopup = false;

    private Vector2 tutTargetPos;

    private Color ttFadeTempColor;

    /// <summary>
    /// True from the start of ReStartGame until GameOver has finished.
    /// </summary>
    public static bool isGamePlay = false;

    /// <summary>
    /// True while the power help or brawl help screen is open. TimeOutGameOver closes the brawl
    /// help when this is set.
    /// </summary>
    public static bool isPowerHelpScreen;

    /// <summary>
    /// Scratch state for the bot. ScanCurrentBoard and FilterMoveResult rebuild these lists on each
    /// bot turn, and TakeMove reads them.
    /// </summary>
    private List<Tile> emptyTiles;

    private List<Tile> filledTiles;

    private List<CellTarget> moveableTiles;

    private List<MoveResult> moveResults;

    private List<MoveResult> combMoveResults;

    private List<MoveResult> noncombMoveResults;

    private List<MoveResult> blockedResults;

    private MoveResult moveToTake;

    private int combMoveCount;

    private int noncombMoveCount;

    private StringBuilder resultOfScan;

    private TileBehaviour oTB;

    private TileBehaviour dTB;

    private int aiTiming;

    private float minWait;

    private float maxWait;

    private List<Tile> targetNeighbours;

    private TileBehaviour sTileB;

    private TileBehaviour dTileB;

    private List<TileBehaviour> matchedTBs;

    private List<string> moveResultVisited;

    private UnityEngine.Vector3 tilePos;

    /// <summary>
    /// Shared merge value. MeargeScore and IdentifyMeargeScore both write it, and ScoreEffect reads
    /// it for the colour of the flying text.
    /// </summary>
    private int combi = 0;

    /// <summary>
    /// Tiles eligible for the clear power, built by UserPower before the confirmation menu opens.
    /// ClearFewTiles picks from this same list.
    /// </summary>
    private List<TileBehaviour> clearableTiles;

    private string tutMessage = string.Empty;

    /// <summary>
    /// Lets TutorialStep skip showing a message that is identical to the previous step's message.
    /// </summary>
    private string lastTutMessage = string.Empty;

    /// <summary>
    /// Time of the last selection made while IsTurn is true. Selections flagged isMPEvent that
    /// arrive within 0.1 s after it are dropped.
    /// </summary>
    private DateTime lastdrawtime = DateTime.MinValue;

    private bool firstAck = true;

    /// <summary>
    /// Set by FillGrid when more values are queued than there are free cells. While it is set, new
    /// FillGrid calls return at once, and the running one checks merges after each placement.
    /// </summary>
    private bool isNoEnoughEmptyCell;

    /// <summary>
    /// Previous and current tutorial hand targets, as grid indices. (-1, -1) means there is no
    /// target.
    /// </summary>
    private Vector3 lstPoint = new Vector2(-1f, -1f);

    private Vector3 curPoint = new Vector2(-1f, -1f);

    /// <summary>
    /// Number of values to generate for the next turn, chosen by how many cells are free. The first
    /// TileGenSystem entry, in list order, whose ECell is at least the free count wins. Example: 12
    /// free cells with entries (ECell 5 → 1) and (ECell 20 → 2) gives 2. If no entry qualifies, the
    /// result is 0.
    /// </summary>
    public int GenMatch
    {
        get
        {
            int result = 0;
            int count = _game.AvailableTiles.ToList().Count;
            int count2 = GUtility.Me.CurEMode.TileGenSystem.Count;
            for (int i = 0; i < count2; i++)
            {
                TileGSystem tileGSystem = GUtility.Me.CurEMode.TileGenSystem[i];
                if (count <= tileGSystem.ECell)
                {
                    result = tileGSystem.GenNumber;
                    break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Seconds between autosaves, read from the remote parameter GAME_AUTOSAVE_INTERVAL. A missing
    /// or unparsable value falls back to 60, and zero or less turns autosave off.
    /// </summary>
    private float AutoSaveInterval
    {
        get
        {
            var result = 60f;
            var autosaveInterval = GUtility.Me.GetValvitixRemoteParameter("GAME_AUTOSAVE_INTERVAL");
            // TryParse writes 0 into result when it fails, so the default has to be restored here.
            if (!string.IsNullOrEmpty(autosaveInterval) && !float.TryParse(autosaveInterval, out result))
            {
                result = 60f;
            }
            return result;
        }
    }

    /// <summary>
    /// Subscribes to the named notifications (each name matches a handler method in this class). It
    /// then reads the board size and camera framing from the current mode, starts autosave, and
    /// covers the screen with the blocking tint until RemoveBlockingTint fades it.
    /// </summary>
    private void Awake()
    {
        Singleton<BoardBehaviour>.Me = this;
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "CompleteTutorial");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "UserPower");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "PowerUp");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "PowerHelp");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "CloseBrawlHelp");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "UseUndo");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "UndoButton");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "NoUndo");
        // width is the column count and height the row count. Every [i, j] loop in this class runs
        // i over columns and j over rows.
        width = Singleton<GUtility>.Me.CurEMode.Column;
        height = Singleton<GUtility>.Me.CurEMode.Row;
        GPCam.orthographicSize = Singleton<GUtility>.Me.CurEMode.CamSize;
        GPCam.transform.parent.localPosition = Singleton<GUtility>.Me.CurEMode.CamPosi;

        // The interval is checked only once here. Autosave re-reads it every cycle and stops when
        // it drops to zero or below.
        if (AutoSaveInterval > 0)
        {
            StartCoroutine(Autosave());
        }

        Singleton<GUtility>.Me.FakeTint.SetColor(Singleton<GUtility>.Me.CurEMode.CmnMenuBGColor, 0f);
        Singleton<GUtility>.Me.BlockingTint.SetColor(Singleton<GUtility>.Me.CurEMode.CmnMenuBGColor, 1f);
        StartCoroutine(RemoveBlockingTint());
    }

    /// <summary>
    /// Waits for the end of the frame plus 0.2 s, then fades the blocking tint set in Awake to
    /// transparent over 0.3 s.
    /// </summary>
    private IEnumerator RemoveBlockingTint()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.2f);
        Singleton<GUtility>.Me.BlockingTint.AlphaTo(0f, 0.3f);
    }

    /// <summary>
    /// Writes to file only while GameStatus is Gameplay, so the tutorial, menus and the game-over
    /// screen are never autosaved.
    /// </summary>
    private IEnumerator Autosave()
    {
        while (this.AutoSaveInterval > 0)
        {
            yield return new WaitForSeconds(this.AutoSaveInterval);
            if (Singleton<GUtility>.Me.GameStatus.Equals(GamePlayState.Gameplay))
            {
                GenData2Save(true, true);
            }
        }
    }

    /// <summary>
    /// Yields one frame, then starts a round. Multiplayer modes pass isHardReset, which wipes the
    /// saved board and the undo history first.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0f);
        StartCoroutine(ReStartGame(Singleton<GUtility>.Me.CurEMode.IsMultiplyer));
        Singleton<GUtility>.Me.GoToMenu = string.Empty;
        ZENVINIAHandler.HideAllScreens();
        yield break;
    }

    /// <summary>
    /// In the tutorial, closes a shown message on the first touch release, unless touches are
    /// disabled.
    /// </summary>
    private void Update()
    {
        if ((Singleton<GUtility>.Me.PProgress.IsTutorial || Singleton<GUtility>.Me.IsTutorailFromOption) && !Singleton<GUtility>.Me.PMDisableTouches && isTutorialPopup && SingletonAuto<IxlaVelInput>.Me.IsTouchUp)
        {
            isTutorialPopup = false;
            HideOtherMessages();
        }
    }

    /// <summary>
    /// Records when the pause began and raises IsPausedByMP. Bot games stop there.
    /// </summary>
    private IEnumerator SendPauseInfo()
    {
        pauseStart = DateTime.Now;
        IsPausedByMP = true;

        if (Singleton<GUtility>.Me.IsBotPlay)
            yield break;

        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.1f));
    }

    /// <summary>
    /// Saves the board and progress to file when the app is sent to the background during play.
    /// </summary>
    private void OnApplicationPause(bool isPauseApp)
    {
        if (isPauseApp && Singleton<GUtility>.Me.GameStatus.Equals(GamePlayState.Gameplay))
        {
            GenData2Save(true, true);
        }
    }

    /// <summary>
    /// Quitting is treated as a pause, so the board is saved the same way.
    /// </summary>
    private void OnApplicationQuit()
    {
        OnApplicationPause(true);
    }

    /// <summary>
    /// Handlers are added while enabled and removed in OnDisable. A disabled board therefore gets
    /// no store or popup callbacks, and re-enabling does not add a handler twice.
    /// </summary>
    private void OnEnable()
    {
        Singleton<GUtility>.Me.ScreenChangeEvent += ScreenChangeEListner;
        Singleton<GUtility>.Me.InAppSucessEvent += InAppSucessfullEListner;
        Singleton<GUtility>.Me.CustomPoupupClickedEvent += ValvitixPopUpClicked;
    }

    private void OnDisable()
    {
        Singleton<GUtility>.Me.ScreenChangeEvent -= ScreenChangeEListner;
        Singleton<GUtility>.Me.InAppSucessEvent -= InAppSucessfullEListner;
        Singleton<GUtility>.Me.CustomPoupupClickedEvent -= ValvitixPopUpClicked;
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// After a coin purchase that started from the undo, remove-tile or unlock flow, checks the
    /// balance again and offers to continue with that power.
    /// </summary>
    private void InAppSucessfullEListner(string inAppID)
    {
        Singleton<GUtility>.Me.Alert = AlertType.None;
        if (inAppID.ToLower().Contains("coins") && (Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.UndoPower) || Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.RemoveTilePower) || Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.UnlockExtreme)))
        {
            StartCoroutine(CheckEnoughCoin4Power());
        }
    }

    public void FadeOutCells()
    {
        this.Parrent.gameObject.SetActive(false);
    }

    public void FadeInCells()
    {
        this.Parrent.gameObject.SetActive(true);
    }

    public IEnumerator SetCellDullForTutorial(int tx, int ty)
    {
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.1f));
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (_gameBoard != null && _gameBoard[i, j] != null)
                {
                    if (tx == i && ty == j) { continue; }
                    TileBehaviour tb = GetTileBehaviour(i, j);

                    if (tb == null) { continue; }
                    iTween.ColorTo(tb.emptyCell.gameObject, iTween.Hash("a", 0.3f, "time", 0.25f, "easeType", iTween.EaseType.linear));
                }
            }
        }
    }

    public void SetCellFullAfterTutorial()
    {
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (_gameBoard != null && _gameBoard[i, j] != null)
                {
                    TileBehaviour tb = GetTileBehaviour(i, j);

                    if (tb == null) { continue; }
                    iTween.ColorTo(tb.emptyCell.gameObject, iTween.Hash("a", 1f, "time", 0.1f, "easeType", iTween.EaseType.linear));
                }
            }
        }
    }

    /// <summary>
    /// Prices are twice the stored LastUndoCost or LastPowerCost, the same figures the confirmation
    /// menus show. With enough coins it sets Alert to Continue4Power and asks Yes/No. The answer
    /// comes back through ValvitixPopUpClicked, and ExecuteContinue4Power then applies the power.
    /// </summary>
    private IEnumerator CheckEnoughCoin4Power()
    {
        yield return new WaitForSeconds(0.5f);

        int powerCost = 0;

        if (Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.UndoPower))
        {
            powerCost = Singleton<GUtility>.Me.CurPMode.LastUndoCost * 2;
        }
        else if (Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.RemoveTilePower))
        {
            powerCost = Singleton<GUtility>.Me.CurPMode.LastPowerCost * 2;
        }
        else if (Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.UnlockExtreme))
        {
            powerCost = ModeManager.Me.CoinsToUnlockExtreme;
        }

        if (Singleton<GUtility>.Me.PProgress.Coins < powerCost)
        {
            Singleton<GUtility>.Me.ShowCustMessage("oops", "notEnoughCoinsForPower", string.Empty, MessageButtonStyle.OK);
        }
        else
        {
            Singleton<GUtility>.Me.Alert = AlertType.Continue4Power;

            if (Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.UndoPower))
            {
                Singleton<GUtility>.Me.ShowCustMessage("moveAhead", "enoughCoinsUndoPower", string.Empty, MessageButtonStyle.YesNo);
            }
            else if (Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.RemoveTilePower))
            {
                Singleton<GUtility>.Me.ShowCustMessage("moveAhead", "enoughCoinsTilesPower", string.Empty, MessageButtonStyle.YesNo);
            }
            else if (Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.UnlockExtreme))
            {

            }
        }

    }

    /// <summary>
    /// When the store closes, it forgets an undo or remove-tile origin. When the store opens for
    /// one of those, it clears the pending Alert.
    /// </summary>
    private void ScreenChangeEListner(string screenName, string status)
    {
        if (screenName.Equals("Store") && status.Equals("Closed"))
        {
            if (Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.UndoPower) || Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.RemoveTilePower))
            {
                Singleton<GUtility>.Me.StoreVia = StoreOrigan.None;
            }
        }
        if (screenName.Equals("Store") && status.Equals("Open"))
        {
            if (Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.UndoPower) || Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.RemoveTilePower))
            {
                Singleton<GUtility>.Me.Alert = AlertType.None;
            }
        }
    }

    private void ValvitixPopUpClicked(string text)
    {
        StartCoroutine(ExecuteAlertResponse(text));
    }

    /// <summary>
    /// Dispatches a popup button according to the pending Alert. The handled cases end by clearing
    /// Alert. The default case only restores the layer that was active before the message and
    /// leaves Alert unchanged.
    /// </summary>
    private IEnumerator ExecuteAlertResponse(string button)
    {
        switch (Singleton<GUtility>.Me.Alert)
        {
            case AlertType.NotEnoughCoin:
                GameEngine.CurrentLayer = "Game Play";
                if (button.Equals("Yes"))
                {
                    SingletonAuto<NotificationCentre>.Me.PostNotification(new IxlaVel.Gaming.Engine.Notifications.Notification(this, "OpenStore", new ButtonEventArgs()));
                }
                else
                {
                    Singleton<GUtility>.Me.StoreVia = StoreOrigan.None;
                }
                break;

            case AlertType.Continue4Power:
                // Lets the next GetRand run once even though the board is still full, instead of
                // ending the game again.
                gameReturnAfterPowerUpsScreen = true;
                StartCoroutine(ExecuteContinue4Power(button));
                // The power runs in its own coroutine while this one closes the store after a
                // short pause.
                yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.04f));
                SingletonAuto<NotificationCentre>.Me.PostNotification(new IxlaVel.Gaming.Engine.Notifications.Notification(this, "CloseStore", new ButtonEventArgs()));
                break;

            default:
                if (!string.IsNullOrEmpty(Singleton<GUtility>.Me.ShowMsgLastLayer))
                {
                    GameEngine.CurrentLayer = Singleton<GUtility>.Me.ShowMsgLastLayer;
                }
                yield break;
        }
        Singleton<GUtility>.Me.Alert = AlertType.None;
    }

    /// <summary>
    /// Resumes play from the end-of-game power-ups screen, then after 0.6 s applies the chosen
    /// power. TakeUndoStep and ClearFewTiles charge the coins themselves. ClearFewTiles works on
    /// the clearableTiles list last built by UserPower.
    /// </summary>
    private IEnumerator ExecuteContinue4Power(string button)
    {
        if (button.Equals("Yes") && Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.UndoPower))
        {
            StartGameAfterEndScreenPowerUp();
            yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.6f));
            TakeUndoStep();
        }
        else if (button.Equals("Yes") && Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.RemoveTilePower))
        {
            StartGameAfterEndScreenPowerUp();
            yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.6f));
            ClearFewTiles();
        }
        else if (button.Equals("Yes") && Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.UnlockExtreme))
        {
            yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.6f));
        }
    }

    private void NoUserStart()
    {
        if (isUserFind || Singleton<GUtility>.Me.GameStatus.Equals(GamePlayState.Gameover))
            return;

        Singleton<GUtility>.Me.ShowCustMessage("unableToJoin", "friendUnableToJoin", string.Empty, MessageButtonStyle.OK);
    }

    /// <summary>
    /// Restores the board saved in the current mode's progress. Returns false when nothing is
    /// saved.
    /// </summary>
    private bool FillLastBoardState()
    {
        string strData = Singleton<GUtility>.Me.CurPMode.BoardData;
        return FillData(strData);
    }

    /// <summary>
    /// Restores tile values from a comma list written by GenData2Save, in column-major order: index
    /// k = column × height + row. Example with height 3: "4,0,16" sets (0,0)=4, (0,1)=0, (0,2)=16
    /// and every later cell to 0. Missing or unparsable entries become 0. An empty string leaves
    /// the board untouched and returns false.
    /// </summary>
    private bool FillData(string savedData)
    {
        savedDataArray = savedData.Split(',');
        // Split on an empty string yields one empty item, so emptiness is tested on the string
        // itself and marked with -1.
        int length = (savedData == string.Empty) ? -1 : savedDataArray.Length;

        int k = 0, el = 0;

        if (length >= 0)
        {
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    TileBehaviour tb = GetTileBehaviour(i, j);
                    if (length <= k)
                    {
                        el = 0;
                    }
                    else
                    {
                        int.TryParse(savedDataArray[k], out el);
                    }

                    tb.SetValue(el, false);
                    if (OnTileSpawn != null)
                    {
                        OnTileSpawn(i, j, el, false);
                    }
                    k++;
                }
            }
        }

        return length >= 0;
    }

    /// <summary>
    /// Serialises every cell with ValueToString in the same column-major order that FillData reads.
    /// Multiplayer boards are never saved.
    /// </summary>
    public void GenData2Save(bool saveToFile = true, bool reportScore = true)
    {
        if (Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
        {
            return;
        }
        List<string> list = new List<string>();

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                TileBehaviour tb = GetTileBehaviour(i, j);
                list.Add(tb.ValueToString());
            }
        }
        string data2Save = string.Join(",", list.ToArray());
        SaveData(data2Save, saveToFile, reportScore);
    }

    /// <summary>
    /// Stores the board in the mode's progress. When it differs from the newest undo snapshot, a
    /// new snapshot is pushed, so repeated saves of an unchanged board (autosaves, for example) add
    /// nothing. Tutorial boards are never saved.
    /// </summary>
    private void SaveData(string data2Save, bool saveToFile = true, bool reportScore = true)
    {
        if (Singleton<GUtility>.Me.PProgress.IsTutorial || Singleton<GUtility>.Me.IsTutorailFromOption)
        {
            return;
        }

        string curBoard = string.Empty;
        if (Singleton<GUtility>.Me.CurPMode.Undos.Count > 0)
        {
            curBoard = Singleton<GUtility>.Me.CurPMode.Undos[0].LastBoard;
        }
        if (!curBoard.Equals(data2Save))
        {
            SetUndo(data2Save);
        }

        Singleton<GUtility>.Me.CurPMode.BoardData = data2Save;

        if (saveToFile)
        {
            Singleton<GUtility>.Me.SavePProgres();
        }
    }

    /// <summary>
    /// Inserts a snapshot at index 0 holding the board, the score and a copy of the pending
    /// nextCells. It then trims the list to MaxUndoStep + 1 entries. Example: MaxUndoStep 3 gives a
    /// limit of 4, so a fifth snapshot removes index 4. Index 0 is the current board and undo
    /// restores index 1, which is why the button needs at least two entries.
    /// </summary>
    private void SetUndo(string boardData)
    {
        ud = new UndoData();
        ud.LastBoard = boardData;
        ud.LastScore = Singleton<GUtility>.Me.Score;
        ud.LastNext.Clear();
        ud.LastNext.AddRange(nextCells.ToArray());
        Singleton<GUtility>.Me.CurPMode.Undos.Insert(0, ud);
        int limit = Singleton<GUtility>.Me.CurEMode.MaxUndoStep + 1;
        if (Singleton<GUtility>.Me.CurPMode.Undos.Count > limit)
        {
            for (int i = Singleton<GUtility>.Me.CurPMode.Undos.Count - 1; i > limit - 1; i--)
            {
                Singleton<GUtility>.Me.CurPMode.Undos.RemoveAt(i);
            }
        }

        UndoButtonObj.SetDisable(Singleton<GUtility>.Me.CurPMode.Undos.Count < 2);
    }

    private void ClearUndo()
    {
        Singleton<GUtility>.Me.CurPMode.Undos.Clear();
        UndoButtonObj.SetDisable(Singleton<GUtility>.Me.CurPMode.Undos.Count < 2);
    }

    /// <summary>
    /// Ends the round now with reason YouLeave.
    /// </summary>
    public void GameOverNow()
    {
        StartCoroutine(GameOver(true, GameOverReason.YouLeave));
    }

    /// <summary>
    /// Ends a round once; a second call returns because GameStatus is already Gameover. It locks
    /// input and resets power and undo prices. It copies score and coins to GUtility for the result
    /// screen and plays the shake-and-fall animation. Finally it posts ShowGameOver and clears the
    /// saved board, so the next start is a fresh round.
    /// </summary>
    public IEnumerator GameOver(bool sendPhotnEvent = true, GameOverReason reason = GameOverReason.None, bool reportScore = true)
    {
        if (Singleton<GUtility>.Me.GameStatus.Equals(GamePlayState.Gameover))
        {
            yield break;
        }
        IsBotTurn = false;
        if (!Singleton<GUtility>.Me.IsCustPopupOn)
        {
            IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "Wait";
        }
        BackButtonManager.Instance.Lock();

        Singleton<GUtility>.Me.GameStatus = GamePlayState.Gameover;
        Singleton<GUtility>.Me.GoToMenu = string.Empty;
        OffSelectedTile();
        FPSManager.Reset();
        switch (Singleton<GUtility>.Me.CurPMode.ModeName)
        {
            case GameModes.Challenge:
                PluginManager.LogEvent("extreme_mode_end");
                Singleton<SFX>.Me.AudioPlaySFX(SFXType.GameOverExtreme);
                break;
            default:
                PluginManager.LogEvent("normal_mode_end");
                Singleton<SFX>.Me.AudioPlaySFX(SFXType.GameOverClassic);
                break;
        }

        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.8f));

        // Prices are stored at half the base cost because they are doubled when shown and charged.
        // Example: PowerCost 100 stores 50, so the next clear costs 100 and leaves 100 stored, and
        // the one after costs 200.
        Singleton<GUtility>.Me.CurPMode.LastPowerCost = Singleton<GUtility>.Me.CurEMode.PowerCost / 2;
        Singleton<GUtility>.Me.CurPMode.LastUndoCost = Singleton<GUtility>.Me.CurEMode.UndoCost / 2;
        Singleton<GUtility>.Me.CurPMode.Undos = new List<UndoData>();
        UndoButtonObj.SetDisable(Singleton<GUtility>.Me.CurPMode.Undos.Count < 2);
        // The finished round's coins and score move to GUtility before the mode's own counters are
        // zeroed.
        Singleton<GUtility>.Me.CoinEarned = Singleton<GUtility>.Me.CurPMode.CoinAwarded;
        Singleton<GUtility>.Me.Score = Singleton<GUtility>.Me.CurPMode.Score;
        Singleton<GUtility>.Me.CurPMode.CoinAwarded = 0;
        Singleton<GUtility>.Me.CurPMode.Score = 0;

        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.1f));

        Singleton<MenuOptions>.Me.OutAllGPMenu();
        yield return StartCoroutine(ShakeAndFall());
        Singleton<GUtility>.Me.FadeInFakeTint(0.05f);

        SingletonAuto<NotificationCentre>.Me.PostNotification(new IxlaVel.Gaming.Engine.Notifications.Notification(this, "ShowGameOver", new GameOverData
        {
            Reason = reason,
            Status = string.Empty
        }));

        // Undos was replaced with an empty list above, so this empty save adds no snapshot.
        // FillData will later see the empty board and report that there is nothing to restore.
        SaveData(string.Empty, true, reportScore);
        ClearGame();
        isGamePlay = false;
        FPSManager.Reset();
    }

    /// <summary>
    /// Animates the board one row at a time, 0.1 s apart. Each tile grows briefly, then shrinks to
    /// zero over 0.6 s after a 0.14 s delay. The GetLength checks keep indices inside the array
    /// even when it is smaller than width × height.
    /// </summary>
    public IEnumerator ShakeAndFall()
    {
        Singleton<SFX>.Me.AudioPlaySFX(SFXType.GameOverSound);
        if (_gameBoard != null)
        {
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    if (_gameBoard.GetLength(0) > i && _gameBoard.GetLength(1) > j && _gameBoard[i, j] != null)
                    {
                        iTween.ScaleTo(_gameBoard[i, j], iTween.Hash("isLocal", true, "x", 1.05f, "y", SPACING, "time", 0.1f));
                        iTween.ScaleTo(_gameBoard[i, j], iTween.Hash("isLocal", true, "x", 0f, "y", 0f, "time", 0.6f, "delay", 0.14f));
                    }
                }
                yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.1f));
            }
        }
    }

    /// <summary>
    /// Searches inactive children too, so a hidden cell still resolves. It dereferences the cell
    /// object directly, so callers may use it only while _gameBoard is built.
    /// </summary>
    private TileBehaviour GetTileBehaviour(int x, int y)
    {
        return _gameBoard[x, y].GetComponentInChildren<TileBehaviour>(true);
    }

    /// <summary>
    /// The tutorial end menu is activated on the NoRender layer and its translated texts are
    /// refreshed. After one frame it is collapsed to zero scale, moved to the UI layer and scaled
    /// up over 0.5 s. The undo, power and help menus below open with the same sequence.
    /// </summary>
    private IEnumerator TotorialTextRefresh()
    {
        Singleton<GUtility>.Me.ScaleObjTo_1_1_1_forLang(new List<GameObject> { Singleton<MenuOptions>.Me.TutorialEndMenu });
        SetLayerOnAll(Singleton<MenuOptions>.Me.TutorialEndMenu, LayerMask.NameToLayer("NoRender"));
        Singleton<MenuOptions>.Me.TutorialEndMenu.SetActive(true);
        TutoEndTitleTT.Refresh();
        TutoEndMsgTT.Refresh();
        yield return new WaitForEndOfFrame();
        Singleton<GUtility>.Me.ScaleObjTo_0_0_1_forLang(new List<GameObject> { Singleton<MenuOptions>.Me.TutorialEndMenu });
        SetLayerOnAll(Singleton<MenuOptions>.Me.TutorialEndMenu, LayerMask.NameToLayer("UI"));
        iTween.ScaleTo(Singleton<MenuOptions>.Me.TutorialEndMenu, iTween.Hash("x", 1, "y", 1, "time", 0.5f));
    }

    /// <summary>
    /// Fills each cell listed for the current tutorial step, marking it Filled with an animated
    /// value, 0.05 s apart.
    /// </summary>
    public IEnumerator TutorialSpawnTilesCoro()
    {
        if (Singleton<GUtility>.Me.CurEMode.TutorialValues[tutCurStep].Cells.Count > 0)
        {
            foreach (TutorialCell tc in Singleton<GUtility>.Me.CurEMode.TutorialValues[tutCurStep].Cells)
            {
                Tile tempTile = _game.GameBoard[tc.X, tc.Y];
                TileBehaviour tb = GetTileBehaviour(tempTile.X, tempTile.Y);
                tb.Tile.Status = TileStatus.Filled;
                tb.SetValue(tc.Value, true);
                yield return new WaitForSeconds(0.05f);
            }
        }
    }

    /// <summary>
    /// Advances the tutorial by one step and returns true. It returns false outside the tutorial or
    /// after the last step. Each step comes from the mode's TutorialValues: cells to spawn, a
    /// message, a hand target and flags for hand movement, pumping and dimming. Some steps schedule
    /// TutorialStep again through Invoke; the CancelInvoke at the top drops any pending call, so
    /// one step is not advanced twice.
    /// </summary>
    public bool TutorialStep()
    {
        CancelInvoke("TutorialStep");
        if (!Singleton<GUtility>.Me.PProgress.IsTutorial && !Singleton<GUtility>.Me.IsTutorailFromOption)
        {
            return false;
        }

        // Going past the last entry marks the tutorial complete instead of running a step.
        tutCurStep++;
        if (Singleton<GUtility>.Me.CurEMode.TutorialValues.Count <= tutCurStep)
        {
            PlayerPrefs.SetInt("TutorialCompleted", 5);
            AutoCompleteTutorial();
            return false;
        }

        // Empties the random queue; tutorial tiles come only from TutorialSpawnTilesCoro.
        nextCells = new List<RandValueInfo>();

        // The previous target becomes the hand's starting point for this step.
        lstPoint = curPoint;
        tutTargetPos = Singleton<GUtility>.Me.CurEMode.TutorialValues[tutCurStep].TargetPos;
        bool isHandMove = Singleton<GUtility>.Me.CurEMode.TutorialValues[tutCurStep].IsHandMove;
        bool isHandPump = Singleton<GUtility>.Me.CurEMode.TutorialValues[tutCurStep].IsHandPump;
        bool isFadeCells = Singleton<GUtility>.Me.CurEMode.TutorialValues[tutCurStep].IsFadeCells;

        StartCoroutine("TutorialSpawnTilesCoro");

        tutMessage = Singleton<GUtility>.Me.CurEMode.TutorialValues[tutCurStep].Message;
        if (!string.IsNullOrEmpty(tutMessage) && !tutMessage.Equals(lastTutMessage))
        {
            StartCoroutine(ShowOtherMessage(false, 2f, tutMessage));
            isTutorialPopup = true;
        }
        lastTutMessage = tutMessage;

        Singleton<MenuOptions>.Me.GPTutoTextBot.text = string.Empty;

        // Step 15 switches to the "Start New Game" layer and advances again one second later.
        if (tutCurStep == 15)
        {
            GameEngine.CurrentLayer = "Start New Game";
            Invoke("TutorialStep", 1f);
        }

        // Undoes the previous step's dimming before this step decides whether to dim again.
        if (isCellDull)
        {
            isCellDull = false;
            SetCellFullAfterTutorial();
        }

        curPoint = tutTargetPos;
        iTween.Stop(TutHand);

        if (isFadeCells)
        {
            isCellDull = true;
            StartCoroutine(SetCellDullForTutorial((int)tutTargetPos.x, (int)tutTargetPos.y));
        }

        // A zero vector or a -1 coordinate means there is no target, and the hand is hidden.
        if (tutTargetPos != Vector2.zero && !tutTargetPos.x.Equals(-1) && !tutTargetPos.y.Equals(-1))
        {
            TutHand.transform.position = _gameBoard[(int)tutTargetPos.x, (int)tutTargetPos.y].transform.position - new Vector3(0, 0, 1);
            TutHand.SetActive(true);
        }
        else
        {
            iTween.Stop(TutHand);
            TutHand.SetActive(false);
        }

        // With both points known and IsHandMove set, the hand starts on the previous target and
        // moves to the current one at speed 4, then calls HandReachDesination.
        if (!curPoint.x.Equals(-1) && !curPoint.y.Equals(-1) && !lstPoint.x.Equals(-1) && !lstPoint.y.Equals(-1) && isHandMove)
        {
            TutHand.transform.position = _gameBoard[(int)lstPoint.x, (int)lstPoint.y].transform.position - new Vector3(0, 0, 1);
            Vector3 reffPos = _gameBoard[(int)curPoint.x, (int)curPoint.y].transform.position;

            TutHand.transform.localScale = new Vector3(1, 1, 1);
            iTween.MoveTo(TutHand, iTween.Hash("x", reffPos.x, "y", reffPos.y, "speed", 4f,
                                               "isLocal", true, "ignoretimescale", true, "easeType", iTween.EaseType.linear,
                                               "oncomplete", "HandReachDesination", "oncompletetarget", gameObject));
        }
        else if (!isHandMove)
        {
            iTween.Stop(TutHand);
        }

        if (isHandPump)
        {
            StartCoroutine(HandReachDesination());
        }

        // Step 0 shows the tutorial text, step 7 advances after 2 s, and step 2 advances after 1
        // s.
        if (tutCurStep == 0)
        {
            Singleton<MenuOptions>.Me.ShowTutorialText();
        }
        else if (tutCurStep == 7)
        {
            Invoke("TutorialStep", 2f);
        }
        else if (tutCurStep == 2)
        {
            Invoke("TutorialStep", 1f);
        }
        return true;
    }

    /// <summary>
    /// Resets the hand's scale, waits a frame, then loops it between full size and 0.8 scale. It is
    /// also the oncomplete target of the hand movement started in TutorialStep.
    /// </summary>
    public IEnumerator HandReachDesination()
    {
        TutHand.transform.localScale = new Vector3(1, 1, 1);
        yield return new WaitForEndOfFrame();
        iTween.ScaleTo(TutHand, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.5f,
            "isLocal", true, "ignoretimescale", true,
                                            "looptype", "pingpong", "easeType", iTween.EaseType.linear));
    }

    /// <summary>
    /// Clears the tutorial flag in both the progress data and PlayerPrefs and saves. It then loads
    /// the main menu when the tutorial was opened from options, or starts classic mode otherwise.
    /// </summary>
    public void CompleteTutorial(ButtonEventArgs args)
    {
        Singleton<GUtility>.Me.PProgress.IsTutorial = false;
        PlayerPrefs.SetInt("TutorialCompleted", 5);
        Singleton<GUtility>.Me.SavePProgres();
        if (Singleton<GUtility>.Me.IsTutorailFromOption)
        {
            Application.LoadLevel("MainMenu");
        }
        else
        {
            Singleton<GUtility>.Me.StartClassicMode();
        }

        return;
    }

    /// <summary>
    /// From options, completes at once. Otherwise it shows the tutorial end popup, which leads to
    /// CompleteTutorial.
    /// </summary>
    public void AutoCompleteTutorial()
    {
        Singleton<MenuOptions>.Me.HideTutorialText();
        if (Singleton<GUtility>.Me.IsTutorailFromOption)
        {
            CompleteTutorial(new ButtonEventArgs());
        }
        else
        {
            TutorialEndPopup.Me.ShowScreen(string.Empty);
        }
    }

    public void InvokeStartGameMP()
    {
        if (!Singleton<GUtility>.Me.IsBotPlay)
        {
        }
    }

    /// <summary>
    /// Waits 0.24 s, then starts a soft restart, which restores a saved board if one exists.
    /// </summary>
    public IEnumerator StartGame(ButtonEventArgs args)
    {
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.24f));
        StartCoroutine(ReStartGame());
        yield break;
    }

    /// <summary>
    /// Rebuilds the board and starts or resumes a round. IsMoving and the Wait layer hold input
    /// back until setup ends. A classic-mode tutorial runs step 0; otherwise a saved board is
    /// restored, or a new one is seeded with FirstGenNumber values. It ends by saving, which also
    /// records the first undo snapshot, then shows ads and, the first time in a brawl mode, that
    /// mode's help.
    /// </summary>
    public IEnumerator ReStartGame(bool isHardReset = false)
    {
        isGamePlay = true;

        PluginManager.SetGameState(PMGameState.main_menu);

        switch (Singleton<GUtility>.Me.CurPMode.ModeName)
        {
            case GameModes.Classic:
                Singleton<BGSound>.Me.AudioPlayBG(0);
                PluginManager.LogEvent("normal_mode_start");
                break;
            case GameModes.Challenge:
                Singleton<BGSound>.Me.AudioPlayBG(2);
                PluginManager.LogEvent("extreme_mode_start");
                // Outside the tutorial, starting Challenge consumes the temporary unlock.
                if (!Singleton<GUtility>.Me.PProgress.IsTutorial && !Singleton<GUtility>.Me.IsTutorailFromOption)
                {
                    ModeManager.IsExtremeTemporaryUnlocked = false;
                }
                break;
            default:
                Singleton<BGSound>.Me.AudioPlayBG(3);
                PluginManager.LogEvent(Singleton<GUtility>.Me.CurPMode.ModeName.ToString() + "_mode_start");
                break;
        }

        DisableBlockEffects();

        Singleton<ScreenPowerUps>.Me.DeactivatedScreen();
        gameReturnAfterPowerUpsScreen = false;
        Singleton<GUtility>.Me.FadeOutFakeTint(0.01f);
        // Blocks selections and bot moves until the end of setup.
        IsMoving = true;
        IsBotTurn = false;
        IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "Wait";

        // Must run before FillLastBoardState, which would otherwise restore the board that is
        // being discarded.
        if (isHardReset)
        {
            SaveData(string.Empty, true, true);
            ClearUndo();
        }

        GPCam.backgroundColor = Singleton<GUtility>.Me.CurEMode.BGColor;
        GPBGTint.SetColor(Singleton<GUtility>.Me.CurEMode.BGColor);
        // ClearGame must come before CreateBoard: it destroys the old tile objects and addons and
        // nulls the arrays that CreateBoard allocates again.
        ClearGame();
        CreateBoard();

        PowerClearText.text = "-" + Singleton<GUtility>.Me.CurEMode.PowerClear;

        if (BrawlsDataHandler.IsCurModeBrawl())
        {
            Singleton<MenuOptions>.Me.BestScore.text = BrawlsDataHandler.score > 0 ? string.Format("{0}", BrawlsDataHandler.score) : string.Empty;
        }
        else
        {
            Singleton<MenuOptions>.Me.BestScore.text = Singleton<GUtility>.Me.CurPMode.BestScore > 0 ? string.Format("{0}", Singleton<GUtility>.Me.CurPMode.BestScore) : string.Empty;
        }

        // If IsTutorialCompleted reports true, the progress flag is cleared before the branch
        // below reads it.
        if (Singleton<GUtility>.Me.IsTutorialCompleted())
        {
            Singleton<GUtility>.Me.PProgress.IsTutorial = false;
        }
        if ((Singleton<GUtility>.Me.PProgress.IsTutorial || Singleton<GUtility>.Me.IsTutorailFromOption) && Singleton<GUtility>.Me.CurPMode.ModeName.Equals(GameModes.Classic))
        {
            Singleton<GUtility>.Me.CurMenu = Menus.Tutorial;
            Singleton<GUtility>.Me.GameStatus = GamePlayState.Tutorial;
            // TutorialStep increments first, so -1 starts the tutorial at step 0.
            tutCurStep = -1;
            TutorialStep();
        }
        else
        {
            bool isDataFiled = FillLastBoardState();
            // Score starts at 0 and is restored from the mode only when a saved board was loaded.
            Singleton<GUtility>.Me.Score = 0;
            if (!isDataFiled)
            {
                ClearUndo();
                Singleton<GUtility>.Me.PProgress.GamePlayed++;
                // Achievements at 50 and 250 games played; a count of 250 or more reports both.
                if (Singleton<GUtility>.Me.PProgress.GamePlayed >= 250)
                {
                    Singleton<AchievementManager>.Me.FindReportAchievement("Achi_Gameplay_HexMaster");
                }
                if (Singleton<GUtility>.Me.PProgress.GamePlayed >= 50)
                {
                    Singleton<AchievementManager>.Me.FindReportAchievement("Achi_Gameplay_Talent");
                }

                // New round: the opening values are generated without showing them. FillGrid(0)
                // places them, and because its wait is 0 it queues the first visible preview
                // through GetRand(GenMatch).
                yield return StartCoroutine(GetRand(Singleton<GUtility>.Me.CurEMode.FirstGenNumber, false));
                yield return StartCoroutine(FillGrid(0f));
            }
            else
            {
                if (Singleton<GUtility>.Me.CurPMode.Score > 0)
                {
                    Singleton<GUtility>.Me.Score = Singleton<GUtility>.Me.CurPMode.Score;
                }

                // Restored round: only the preview queue is rebuilt, because the saved board
                // string holds cell values only.
                yield return StartCoroutine(GetRand(GenMatch));
            }
            Singleton<MenuOptions>.Me.SetScore();

            // Raises stored prices back to at least half of the base cost.
            if (Singleton<GUtility>.Me.CurPMode.LastPowerCost < Singleton<GUtility>.Me.CurEMode.PowerCost / 2)
            {
                Singleton<GUtility>.Me.CurPMode.LastPowerCost = Singleton<GUtility>.Me.CurEMode.PowerCost / 2;
            }
            if (Singleton<GUtility>.Me.CurPMode.LastUndoCost < Singleton<GUtility>.Me.CurEMode.UndoCost / 2)
            {
                Singleton<GUtility>.Me.CurPMode.LastUndoCost = Singleton<GUtility>.Me.CurEMode.UndoCost / 2;
            }
            Singleton<GUtility>.Me.GameStatus = GamePlayState.Gameplay;
            Singleton<MenuOptions>.Me.InRegularMenu();
            Singleton<GUtility>.Me.CurMenu = Menus.GamePlay;
        }

        // Undo needs two snapshots: the current board plus one to return to.
        UndoButtonObj.SetDisable(Singleton<GUtility>.Me.CurPMode.Undos.Count < 2);
        IsMoving = false;
        IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "Game Play";
        // For a new round this first save puts the opening board into the undo list.
        BoardBehaviour.Me.GenData2Save();
        yield return new WaitForEndOfFrame();
        Singleton<GUtility>.Me.ShowInterstitialOnStartGamePlay();
        yield return new WaitForSeconds(.5f);

        // The gameplay banner is shown only in single player outside the tutorial, and only when
        // GUtility allows it.
        if (!Singleton<GUtility>.Me.CurEMode.IsMultiplyer && Singleton<GUtility>.Me.IsValvitixBannerGamePlayOn() && !Singleton<GUtility>.Me.PProgress.IsTutorial)
        {
            PluginManager.ShowBannerWithVariant("GAME", BannerPosition.bottom_center);
            FPSManager.Reset();
        }
        PluginManager.SetGameState(PMGameState.gameplay);

        // IsPowerHelpShown also serves as the seen flag for brawl help, and ShowBrawlHelp sets it.
        if (!Singleton<GUtility>.Me.CurPMode.IsPowerHelpShown && BrawlsDataHandler.IsCurModeBrawl())
        {
            StartCoroutine(ShowBrawlHelp());
        }
    }
    /// <summary>
    /// Destroys every tile object, fires OnBoardDestroy, removes addons, and resets the selection,
    /// queue, path and model. _gameBoard stays null until CreateBoard runs.
    /// </summary>
    private void ClearGame()
    {
        IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "Base";
        if (_gameBoard != null)
        {
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    if (_gameBoard[i, j] != null)
                    {
                        // Destroy takes effect at the end of the frame, so the cell is deactivated
                        // first to vanish immediately.
                        _gameBoard[i, j].SetActive(false);
                        GameObject.Destroy(_gameBoard[i, j]);
                        _gameBoard[i, j] = null;
                    }
                }
            }
        }
        if (OnBoardDestroy != null)
        {
            OnBoardDestroy();
        }

        ClearAddons();
        isNoEnoughEmptyCell = false;
        OffSelectedTile();
        _game = null;
        _gameBoard = null;
        GamePieces = new List<GamePiece>();
        nextCells = new List<RandValueInfo>();
        numberMovePath = new List<Vector3>();
        startTile = null;
        destinationTile = null;
    }

    /// <summary>
    /// Destroys every addon that CreateBoard created and empties the tracking list.
    /// </summary>
    public void ClearAddons()
    {

        foreach (GameObject go in modeTempAddons)
        {
            PrefabsFactory.Destroy(go);
        }
        modeTempAddons.Clear();
    }

    /// <summary>
    /// Creates the Game model and one Tile prefab instance per cell, positioned by
    /// GetWorldCoordinates under Parrent. Each instance's Cylinder child carries the TileBehaviour,
    /// which is initialised, bound to its model tile and set to 0. Hole positions then get -1, and
    /// the mode's addon prefabs are instantiated and tracked.
    /// </summary>
    private void CreateBoard()
    {
        OffSelectedTile();
        _game = new Game(width, height);
        _gameBoard = new GameObject[width, height];
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                GameObject h = GameObject.Instantiate(Tile);
                h.SetActive(true);
                h.name = string.Format("Hexagon [{0},{1}]", i, j);
                _gameBoard[i, j] = h;
                Transform tr = h.transform;
                tr.parent = Parrent;
                tr.localPosition = GetWorldCoordinates(i, j);
                // The prefab needs a direct child named Cylinder that carries the TileBehaviour.
                TileBehaviour tb = tr.Find("Cylinder").GetComponent<TileBehaviour>();
                tb.Init();
                tb.Tile = _game.GameBoard[i, j];
                tb.SetValue(0, false);
            }
        }

        foreach (Vector2 vc in Singleton<GUtility>.Me.CurEMode.HolesPositions)
        {
            // Every cell listed in HolesPositions gets the value -1.
            GetTileBehaviour((int)vc.x, (int)vc.y).SetValue(-1, false);
        }

        foreach (Mode.Addon adn in Singleton<GUtility>.Me.CurEMode.AddonsPrefabs)
        {
            modeTempAddons.Add(PrefabsFactory.Instantiate(adn.prefab, Parrent, adn.position));
        }

        if (OnBoardCreate != null)
        {
            OnBoardCreate();
        }
    }

    /// <summary>
    /// Only for modes with HasDynamicBoard. Returns true when at least one tile is filled and no
    /// filled tile touches an empty one. An empty board returns false.
    /// </summary>
    private bool IsDynamicBoardFilled()
    {
        if (!Singleton<GUtility>.Me.CurEMode.HasDynamicBoard)
        {
            return false;
        }
        List<Tile> filledTiles = this._game.FilledTiles.ToList();
        int length = filledTiles.Count();
        for (int i = 0; i < length; i++)
        {
            if (filledTiles[i].EmptyNeighbours.ToList().Count > 0)
            {
                return false;
            }
        }
        return length > 0;
    }

    /// <summary>
    /// Builds the next queue of noToGet values. When isPrint is set outside brawl modes, it shows
    /// the queue in NextVals with a fade. A full board, or a closed-off dynamic board, instead
    /// opens the end-of-game power-ups screen or ends the game, unless play is resuming after a
    /// bought power.
    /// </summary>
    private IEnumerator GetRand(int noToGet, bool isPrint = true)
    {
        int boardCount = this._game.AvailableTiles.ToList().Count;
        if (boardCount <= 0 || IsDynamicBoardFilled())
        {
            if (!gameReturnAfterPowerUpsScreen)
            {
                // The power-ups screen is offered only in single player, before game over and when
                // GUtility allows it; otherwise the round ends with BoardFill.
                if (!Singleton<GUtility>.Me.CurEMode.IsMultiplyer && !Singleton<GUtility>.Me.GameStatus.Equals(GamePlayState.Gameover) && Singleton<GUtility>.Me.IsEndScreenPowerUpPopupAllow())
                {
                    Singleton<ScreenPowerUps>.Me.ShowScreen();
                    yield break;
                }
                StartCoroutine(GameOver(true, GameOverReason.BoardFill));
                yield break;
            }
        }
        gameReturnAfterPowerUpsScreen = false;
        if (isPrint && !BrawlsDataHandler.IsCurModeBrawl())
        {
            iTween.ColorTo(NextVals.gameObject, iTween.Hash("a", 0, "time", 0.2f));
            yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.2f));
        }
        // With ten or fewer free cells the power icon pumps and ripples. The iTween component
        // check keeps an already running pump from being restarted.
        if (boardCount <= 10 && PowerIcon.GetComponent<iTween>() == null)
        {
            Singleton<GUtility>.Me.StartPumpObject(PowerIcon);
            StartHexRipples(PowerIcon);
        }
        else if (boardCount > 10)
        {
            Singleton<GUtility>.Me.StopPumpObject(PowerIcon);
            StopHexRipples();
        }

        // The power help appears once, from the third GetRand run onward, when ten or fewer cells
        // are free, outside brawl modes.
        if (boardCount <= 10 && !Singleton<GUtility>.Me.CurPMode.IsPowerHelpShown && firstRand > 1 && !BrawlsDataHandler.IsCurModeBrawl())
        {
            StartCoroutine(ShowPowerHelp());
        }

        nextCells = new List<RandValueInfo>();
        lastGenNoCount = noToGet;
        NextVals.text = string.Empty;
        for (int i = 0; i < noToGet; i++)
        {
            int rndIndex = 0;
            int rndValue = 0;

            // Rejection loop that draws random entries until one is allowed. A value equal to
            // lastGen is always rejected. Entries with MinEmptyTileToGen ≤ 0 are always allowed
            // and increment ratio16_32Count. A limited entry needs free cells ≤ MinEmptyTileToGen
            // and a counter ≥ MinTileBeforeThis, and its acceptance resets the counter. Example
            // with limit 8 and MinTileBeforeThis 5: rejected at 12 free cells; at 6 free cells
            // rejected with counter 3 and accepted with counter 5.
            do
            {
                // Only entries with IsGentrate set can be drawn.
                do
                {
                    rndIndex = UnityEngine.Random.Range(0, Singleton<GUtility>.Me.CurEMode.ValueGen.Count);
                } while (!Singleton<GUtility>.Me.CurEMode.ValueGen[rndIndex].IsGentrate);

                rndValue = Singleton<GUtility>.Me.CurEMode.ValueGen[rndIndex].Value;

                if (rndValue == lastGen)
                {
                    continue;
                }
                if (Singleton<GUtility>.Me.CurEMode.ValueGen[rndIndex].MinEmptyTileToGen <= 0)
                {
                    ratio16_32Count++;
                    break;
                }
                else if (Singleton<GUtility>.Me.CurEMode.ValueGen[rndIndex].MinEmptyTileToGen > 0 && Singleton<GUtility>.Me.CurEMode.ValueGen[rndIndex].MinEmptyTileToGen < this._game.AvailableTiles.Count())
                {
                    continue;
                }
                else if (Singleton<GUtility>.Me.CurEMode.ValueGen[rndIndex].MinEmptyTileToGen > 0 && ratio16_32Count < Singleton<GUtility>.Me.CurEMode.ValueGen[rndIndex].MinTileBeforeThis)
                {
                    continue;
                }
                else if (Singleton<GUtility>.Me.CurEMode.ValueGen[rndIndex].MinEmptyTileToGen > 0 && ratio16_32Count >= Singleton<GUtility>.Me.CurEMode.ValueGen[rndIndex].MinTileBeforeThis)
                {
                    ratio16_32Count = 0f;
                }
                break;
            } while (true);

            // Stored so the next draw, whether in this call or a later one, cannot repeat it.
            lastGen = rndValue;
            nextCells.Add(new RandValueInfo
            {
                Fill = rndValue,
                Status = (int)TileStatus.Filled,
                Index = rndIndex,
                BFontKey = Singleton<GUtility>.Me.CurEMode.ValueGen[rndIndex].BFValue
            });
        }
        if (isPrint && !BrawlsDataHandler.IsCurModeBrawl())
        {
            PrintNextCells(nextCells);
        }

        if (isPrint && !BrawlsDataHandler.IsCurModeBrawl())
        {
            iTween.ColorTo(NextVals.gameObject, iTween.Hash("a", 1, "time", 0.2f));
        }

        firstRand++;
    }

    /// <summary>
    /// Concatenates each queued entry's BFValue into the preview text, in queue order.
    /// </summary>
    private void PrintNextCells(List<RandValueInfo> cells)
    {
        NextVals.text = string.Empty;
        foreach (RandValueInfo info in cells)
        {
            NextVals.text += Singleton<GUtility>.Me.CurEMode.ValueGen[info.Index].BFValue;
        }
    }

    public void CreateTimesUpParticle(string text)
    {
        CustomParticlesHandler.instance.CreateTimesUpParticle(text, Vector3.zero);
    }

    /// <summary>
    /// Closes every overlay that could be open: brawl help, the power-ups screen, the power and
    /// undo confirmations through their own handlers, the restart popup, any custom popup and the
    /// decorating tutorial. It then ends the round with reason BoardFill.
    /// </summary>
    public void TimeOutGameOver(bool reportScore = true)
    {
        CreateTimesUpParticle(Translator.GetString("TimesUp", Translator.TextFormatting.None));

        if (isPowerHelpScreen)
        {
            StartCoroutine(CloseBrawlHelp(new ButtonEventArgs()));
        }

        if (Singleton<ScreenPowerUps>.Me.isScreenPowerUpActivated)
        {
            Singleton<ScreenPowerUps>.Me.HideScreen();
            Singleton<ScreenPowerUps>.Me.isScreenPowerUpActivated = false;
        }

        if (Singleton<MenuOptions>.Me.PowerConfMenu.activeSelf)
        {
            StartCoroutine(PowerUp(new ButtonEventArgs()));
        }

        if (Singleton<MenuOptions>.Me.UndoConfMenu.activeSelf)
        {
            StartCoroutine(UndoButton(new ButtonEventArgs()));
        }

        if (RestartGamePopup.Me.IsShowed())
        {
            RestartGamePopup.Me.StartCoroutine(RestartGamePopup.Me.HideScreen());
        }

        if (Singleton<GUtility>.Me.IsCustPopupOn)
        {
            SingletonAuto<NotificationCentre>.Me.PostNotification(new IxlaVel.Gaming.Engine.Notifications.Notification(this, "HideCustomPopupMessage", new ButtonEventArgs()));
        }

        if (DecoratingSpreeTutorial.Me != null && DecoratingSpreeTutorial.Me.isShowed)
        {
            DecoratingSpreeTutorial.Me.HideDecoratingSpreeTutorial();
        }
        
        StartCoroutine(GameOver(true, GameOverReason.BoardFill, reportScore));
    }

    /// <summary>
    /// Places every queued value into a random open cell, waiting waitTime between placements in
    /// single player. It then checks each new tile for merges with autocheck set, so those checks
    /// never start another fill. With waitTime ≤ 0 (the opening fill) the next preview is generated
    /// before the merge checks, otherwise after them. The result is saved to progress without
    /// writing the file.
    /// </summary>
    private IEnumerator FillGrid(float waitTime)
    {
        if (isNoEnoughEmptyCell)
        {
            yield break;
        }

        List<TileBehaviour> justFiledTBs = new List<TileBehaviour>();
        int rndValCount = nextCells.Count;
        int avTilesCount = this._game.AvailableTiles.ToList().Count;
        // If more values are queued than cells are free, merges are checked after each placement,
        // so freed cells can take the rest. Example: 3 queued and 2 free sets the flag.
        isNoEnoughEmptyCell = rndValCount > avTilesCount;
        for (int i = 0; i < rndValCount; i++)
        {
            Tile eT = this._game.GetRandOpenTile;
            // No open cell, or a closed-off dynamic board, ends the round the same way GetRand
            // does.
            if (eT == null || IsDynamicBoardFilled())
            {
                if (!Singleton<GUtility>.Me.CurEMode.IsMultiplyer && !Singleton<GUtility>.Me.GameStatus.Equals(GamePlayState.Gameover) && Singleton<GUtility>.Me.IsEndScreenPowerUpPopupAllow())
                {
                    Singleton<ScreenPowerUps>.Me.ShowScreen();
                    yield break;
                }
                StartCoroutine(GameOver(true, GameOverReason.BoardFill));
                yield break;
            }
            else
            {
                TileBehaviour tb = GetTileBehaviour(eT.X, eT.Y);
                // Always index 0, because each placed value is removed from the front of the queue
                // below.
                tb.Tile.Status = (TileStatus)nextCells[0].Status;
                tb.SetValue(nextCells[0].Fill, true);

                if (Singleton<GUtility>.Me.CurEMode.ValueGen[nextCells[0].Index].particleOnSpawn != null)
                {
                    CustomParticlesHandler.instance.PlayUnityParticles(Singleton<GUtility>.Me.CurEMode.ValueGen[nextCells[0].Index].particleOnSpawn, tb.transform.position, Singleton<GUtility>.Me.CurEMode.BlankCellColor, -1f);
                }

                if (OnTileSpawn != null)
                {
                    OnTileSpawn(eT.X, eT.Y, nextCells[0].Fill, true);
                }
                nextCells.RemoveAt(0);

                // In the normal case, merge checks wait until every value is placed.
                if (!isNoEnoughEmptyCell)
                {
                    justFiledTBs.Add(tb);
                }
                else
                {
                    if (tb.CurrentValue > 0)
                    {
                        yield return StartCoroutine(CellJointCountCombinationCheck(tb, true, true));
                        if (i < rndValCount - 1)
                        {
                            yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(waitTime));
                        }
                    }
                }

                if (i < rndValCount - 1 && !Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
                {
                    yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(waitTime));
                }
            }
        }
        // For the opening fill, the preview is rebuilt before any merge checks run.
        if (waitTime <= 0f)
        {
            yield return StartCoroutine(GetRand(GenMatch));
        }

        // Checks each new tile in turn; a pause of waitTime × 0.12 separates consecutive checks.
        for (int i = 0; i < justFiledTBs.Count; i++)
        {
            if (justFiledTBs[i].CurrentValue > 0)
            {
                yield return StartCoroutine(CellJointCountCombinationCheck(justFiledTBs[i], true, true));

                if (i < justFiledTBs.Count - 1)
                {
                    yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait((waitTime * 0.12f)));
                }
            }
        }

        // Cleared here so the next turn's FillGrid is not skipped.
        isNoEnoughEmptyCell = false;
        if (waitTime > 0f)
        {
            yield return StartCoroutine(GetRand(GenMatch));
        }
        GenData2Save(false);
    }

    /// <summary>
    /// A null path means the destination cannot be reached. That gives a wrong-move sound, camera
    /// shake, the block message and the block effect, plus an immediate next step in the tutorial.
    /// Otherwise the destination cell takes the start cell's colours, and the path is turned into
    /// world points and animated.
    /// </summary>
    private void DrawPath(IEnumerable path, bool isMPEvent)
    {
        if (path == null)
        {
            Singleton<SFX>.Me.AudioPlaySFX(SFXType.WrongMove);
            ShakeCams.ToList().ForEach(o => o.Shake());
            StartCoroutine(ShowBlockMessage());
            StartCoroutine(ShowBlockEffect());

            if (Singleton<GUtility>.Me.PProgress.IsTutorial || Singleton<GUtility>.Me.IsTutorailFromOption)
            {
                Invoke("TutorialStep", 0f);
            }
        }
        else
        {
            bTween.instance.ColorTo(destinationTile.cell, startTile.cell.color, 0.35f, bTween.eLoopType.None, Ease.EaseOutBounce, true);
            bTween.instance.ColorTo(destinationTile.shadowCellBorder, startTile.shadowCellBorder.color, 0.35f, bTween.eLoopType.None, Ease.EaseOutBounce, true);
            numberMovePath = new List<Vector3>();

            foreach (object p in path)
            {
                CreatePathArray((Tile)p);
            }

            StartCoroutine(AnimateMove(numberMovePath.Count, numberMovePath, isMPEvent));
        }
    }

    /// <summary>
    /// Places the block message at the camera position and makes it transparent. It refreshes the
    /// translated text a frame after activation and fades it in, then hides it after 2 s in the
    /// tutorial or 1 s otherwise.
    /// </summary>
    private IEnumerator ShowBlockMessage()
    {
        Vector3 vc = Singleton<GUtility>.Me.CurEMode.CamPosi;
        BlockMsgBottomParGObj.transform.localPosition = new Vector3(vc.x, vc.y, -5);

        ttFadeTempColor = BlockMsgBottom.color;
        ttFadeTempColor.a = 0;
        BlockMsgBottom.color = ttFadeTempColor;

        BlockMsgTopParGObj.SetActive(true);
        BlockMsgBottomParGObj.SetActive(true);
        yield return new WaitForEndOfFrame();
        BlockMsgBottomTT.Refresh();
        yield return new WaitForEndOfFrame();        
        Singleton<GUtility>.Me.Fade(BlockMsgBottom.gameObject, 1f, 0.1f);

        if (Singleton<GUtility>.Me.PProgress.IsTutorial || Singleton<GUtility>.Me.IsTutorailFromOption)
        {
            yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(2f));
        }
        else
        {
            yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(1f));
        }

        BlockMsgTopParGObj.SetActive(false);
        BlockMsgBottomParGObj.SetActive(false);

        yield break;
    }

    /// <summary>
    /// Adds the tile's world position with a z of -1, since GetWorldCoordinates negates z. A null
    /// tile gives the wrong-move feedback instead.
    /// </summary>
    private void CreatePathArray(SpacialObject tile)
    {
        if (tile == null)
        {
            Singleton<SFX>.Me.AudioPlaySFX(SFXType.WrongMove);
            ShakeCams.ToList().ForEach(o => o.Shake());
            return;
        }
        numberMovePath.Add(GetWorldCoordinates(tile.Location.X, tile.Location.Y, 1f));
    }

    /// <summary>
    /// Moves the start value to the destination. The start cell is emptied at once and a copy flies
    /// along the path; the destination receives the value and status when the flight ends. Duration
    /// is 0.09 s per path point, so 5 points take 0.45 s. The back button and IsMoving stay locked
    /// for the whole move.
    /// </summary>
    private IEnumerator AnimateMove(float noMoveDuration, List<Vector3> path, bool isMPEvent)
    {
        IsMoving = true;
        BackButtonManager.Instance.Lock();

        noMoveDuration *= 0.09f;
        GameObject tmpAniObj = GetMoveObj(startTile);
        int i = startTile.CurrentValue;
        sTileStatus = startTile.Tile.Status;
        startTile.SetValue(0, false);
        // Reversed before the tween, so the flight visits the points in the opposite order to how
        // PathFind listed them.
        path.Reverse();
        Singleton<SFX>.Me.AudioPlaySFX(SFXType.MoveTiles);
        iTween.MoveTo(tmpAniObj, iTween.Hash("path", path.ToArray(), "time", noMoveDuration, "easeType", iTween.EaseType.linear));
        // The copy is destroyed just after the flight ends.
        PrefabsFactory.Destroy(tmpAniObj, 0.01f + noMoveDuration);
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(noMoveDuration));
        destinationTile.Tile.Status = sTileStatus;
        destinationTile.SetValue(i, false);

        // Reads as (not tutorial) or (tutorial step above 1). Within that, only isMPEvent moves
        // run the merge check, and that check is also what triggers the refill.
        if (!Singleton<GUtility>.Me.PProgress.IsTutorial && !Singleton<GUtility>.Me.IsTutorailFromOption || tutCurStep > 1)
        {
            if (isMPEvent)
            {
                yield return StartCoroutine(CellJointCountCombinationCheck(destinationTile, isMPEvent));
            }
        }

        BackButtonManager.Instance.Unlock();
        IsMoving = false;

        // In the tutorial, the end of each move animation advances the tutorial.
        if (Singleton<GUtility>.Me.PProgress.IsTutorial || Singleton<GUtility>.Me.IsTutorailFromOption)
        {
            TutorialStep();
        }
    }

    /// <summary>
    /// Builds a flying copy of a tile's number from GUtility's move object, with the same font,
    /// text and size and the tile's BG colour. The material is cloned so changes to the copy leave
    /// the tile's material alone. The trail is cleared so it does not streak from the object's
    /// previous position.
    /// </summary>
    public GameObject GetMoveObj(TileBehaviour tb)
    {
        GameObject tmpAniObj = Singleton<GUtility>.Me.GetMoveObj(tb.transform.position);
        tmpAniObj.SetActive(true);
        TextMesh aniText = tmpAniObj.GetComponentInChildren<TextMesh>();
        aniText.font = tb.TextM.font;
        aniText.color = tb.CellCInfo.BG;
        ColorInfo tileTxtInfo = tb.GetCellColor(tb.CurrentValue);
        aniText.characterSize = tileTxtInfo.CharacterSize;
        Material cloneMaterial = new Material(tb.TextM.GetComponent<Renderer>().material);
        aniText.GetComponent<Renderer>().material = cloneMaterial;
        aniText.text = tb.TextM.text;
        TrailRenderer moveTrail = tmpAniObj.GetComponentInChildren<TrailRenderer>();
        moveTrail.material.color = tb.CellCInfo.CellShadow;
        moveTrail.Clear();
        return tmpAniObj;
    }

    /// <summary>
    /// Merges tb with its connected equal-valued tiles when there are at least three of them, four
    /// tiles counting tb. For a player move (autocheck false), a merge rebuilds the preview when
    /// needed and saves. A move with no merge refills the board instead, in single player or in
    /// multiplayer with automatic cell generation. Auto checks, used for spawned tiles and chained
    /// merges, never refill.
    /// </summary>
    private IEnumerator CellJointCountCombinationCheck(TileBehaviour tb, bool isMPEvent, bool autocheck = false)
    {
        // tb is marked visited first, so it is never counted among its own matches.
        mergeCheckVisited = new List<string>
        {
            tb.Tile.ToString()
        };

        List<TileBehaviour> cellCombiCheckMatchedTBs = new List<TileBehaviour>();
        GetJointMatch(tb, ref mergeCheckVisited, ref cellCombiCheckMatchedTBs);
        if (cellCombiCheckMatchedTBs.Count >= 3)
        {
            // A merge clears the undo history, so merged boards cannot be undone.
            ClearUndo();
            yield return StartCoroutine(MeargeScore(cellCombiCheckMatchedTBs, tb, isMPEvent));
            if (!autocheck)
            {
                if (GenMatch != lastGenNoCount && !Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
                {
                    StartCoroutine(GetRand(GenMatch));
                }

                GenData2Save(false);
            }
        }
        else if (!autocheck)
        {
            if (!Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
            {
                yield return StartCoroutine(FillGrid(0.06f));
            }
            else if (Singleton<GUtility>.Me.CurEMode.IsModeActive && Singleton<GUtility>.Me.CurEMode.MPNewCell == MPCellGenrate.Auto)
            {
                yield return StartCoroutine(FillGrid(0.06f));
            }
        }
    }

    /// <summary>
    /// Depth-first collection of tiles joined to tb through equal values; the shared visited list
    /// stops revisits across the recursion. In multiplayer the neighbour list stays empty, so
    /// nothing is ever matched there.
    /// </summary>
    private void GetJointMatch(TileBehaviour tb, ref List<string> visited, ref List<TileBehaviour> matched)
    {
        List<Tile> filledNeighbours = new List<Tile>();
        if (!Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
        {
            filledNeighbours = tb.Tile.FilledAnyNeighbours.ToList();
        }

        if (filledNeighbours.Count <= 0)
        {
            return;
        }
        foreach (Tile t in filledNeighbours)
        {
            if (visited.Contains(t.ToString()))
            {
                continue;
            }
            visited.Add(t.ToString());

            TileBehaviour destTB = GetTileBehaviour(t.X, t.Y);
            if (destTB.CurrentValue == tb.CurrentValue)
            {
                matched.Add(destTB);
                GetJointMatch(destTB, ref visited, ref matched);
            }
        }
    }

    /// <summary>
    /// Flies the first three matched values into destTB, empties every matched tile and sets destTB
    /// to four times its value; four 8s make 32. Matched tiles beyond three become bonus score
    /// through ExtraTileSocreEffect. Score effects run only outside the tutorial for isMPEvent
    /// moves. The method ends with an auto check on destTB, so a result that now matches its
    /// neighbours merges again.
    /// </summary>
    private IEnumerator MeargeScore(List<TileBehaviour> matchTiles, TileBehaviour destTB, bool isMPEvent, bool isAutoMrg = false)
    {
        List<GameObject> mrgAniGOs = new List<GameObject>();
        for (int i = 0; i < matchTiles.Count; i++)
        {
            GameObject tmpAniGO = GetMoveObj(matchTiles[i]);
            tmpAniGO.name = tmpAniGO.name + "_" + i;
            mrgAniGOs.Add(tmpAniGO);
            // Copies past the third are enlarged and moved to the HUD camera for the bonus
            // animation.
            if (i < 3)
            {
                bTween.instance.MoveTo(tmpAniGO.transform, destTB.transform.position, 0.16f, false, bTween.eLoopType.None, Ease.Linear, true);
            }
            else
            {
                bTween.instance.ScaleTo(tmpAniGO.transform, new Vector3(1.3f, 1.3f, 1.3f), 0.2f, bTween.eLoopType.None, Ease.Linear, true);
                Singleton<GUtility>.Me.ChangeCam(tmpAniGO, GPCam, HUDCam);
            }
            matchTiles[i].SetValue(0, false);

        }
        Singleton<SFX>.Me.AudioPlaySFX(SFXType.MergeTiles);
        for (int i = 0; i < matchTiles.Count; i++)
        {
            // Destroy delays are 0.16 s for the first three copies, then 0.66 s, 0.91 s and so on
            // for the extras. Index 3, for example, gives (3 − 1) × 0.25 + 0.16.
            PrefabsFactory.Destroy(mrgAniGOs[i], (i - 1) * (i > 2 ? 0.25f : 0) + (mrgAniGOs.Count > 0 ? 0.16f : 0));
        }
        if (mrgAniGOs.Count > 0)
        {
            yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.16f));
        }
        int extScor = 0;
        extScor = matchTiles.Count - 3;
        // Drops the three copies already flown in, leaving only the extras for
        // ExtraTileSocreEffect. Callers pass at least three matches.
        for (int i = 0; i < 3; i++)
        {
            mrgAniGOs.RemoveAt(0);
        }
        int mValue = destTB.CurrentValue;
        tilePos = destTB.transform.parent.position;
        combi = 0;
        combi = mValue * 4;

        bool isBonus = false;
        // SetValue's result is kept as isBonus, and it adds a one-second pause further down.
        isBonus = destTB.SetValue(combi, false);

        if (!Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
        {
            Singleton<AchievementManager>.Me.CheckAchievement(combi, AchievementType.Combination, Singleton<GUtility>.Me.CurPMode.ModeName);
        }
        if (!Singleton<GUtility>.Me.PProgress.IsTutorial && !Singleton<GUtility>.Me.IsTutorailFromOption && isMPEvent)
        {
            StartCoroutine(ScoreEffect(GetCornerPosition(), destTB.transform.position, combi, destTB));
        }

        if (mValue >= 4)
        { 
            CustomParticlesHandler.instance.CreateGrowingParticle(mValue * 4, destTB);
        }
        if (mrgAniGOs.Count > 0)
        {
            yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.12f));
        }
        if (extScor > 0)
        {
            yield return StartCoroutine(ExtraTileSocreEffect(mValue, mrgAniGOs, isMPEvent, destTB));
        }
        // In multiplayer, pauses 0.5 s when the side that moved has a HoldValue of at most 1.
        if (Singleton<GUtility>.Me.CurEMode.IsMultiplyer && isMPEvent)
        {
            if (IsTurn && Singleton<BoardBehaviour>.Me.TurnMine.HoldValue <= 1f)
            {
                yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.5f));
            }
            else if (Singleton<GUtility>.Me.IsBotPlay && IsBotTurn && Singleton<BoardBehaviour>.Me.TurnUser2nd.HoldValue <= 1f)
            {
                yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.5f));
            }
        }
        if (isBonus)
        {
            yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(1f));
        }
        // Chained merges are checked only for isMPEvent moves in multiplayer, but always in single
        // player.
        if (Singleton<GUtility>.Me.CurEMode.IsMultiplyer && isMPEvent)
        {
            yield return StartCoroutine(CellJointCountCombinationCheck(destTB, isMPEvent, true));
        }
        else if (!Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
        {
            yield return StartCoroutine(CellJointCountCombinationCheck(destTB, isMPEvent, true));
        }
    }

    /// <summary>
    /// Score label position converted from HUD camera space into gameplay camera space; flying
    /// numbers use it as their target.
    /// </summary>
    public Vector3 GetCornerPosition()
    {
        return Singleton<GUtility>.Me.ConvertVector3BetweenCameras(Singleton<MenuOptions>.Me.Score.transform.position, HUDCam, GPCam);
    }

    public Vector3 GetParticlesCornerPosition()
    {
        return Singleton<MenuOptions>.Me.Score.transform.position;
    }

    /// <summary>
    /// Flies the merge value from the tile to the score and checks for a coin bonus. After 0.5 s it
    /// adds the value to the score. The text colour uses the shared combi field, which MeargeScore
    /// sets just before starting this.
    /// </summary>
    private IEnumerator ScoreEffect(Vector3 destPos, Vector3 startPos, int value, TileBehaviour destTB)
    {
        GameObject tmpTxtAniObj = Singleton<GUtility>.Me.GetMoveObj(startPos);
        // Start and target move toward negative z by 1 and 0.5, so the text sits off the tiles'
        // plane.
        startPos.z--;
        destPos.z -= 0.5f;
        tmpTxtAniObj.transform.position = startPos;
        TextMesh animText = tmpTxtAniObj.GetComponentInChildren<TextMesh>();
        ColorInfo tileTxtInfo = destTB.GetCellColor(value);
        animText.characterSize = tileTxtInfo.CharacterSize;
        animText.text = value.ToString();
        animText.color = destTB.GetCellColor(combi).BG;
        float waitTime = 0;
        if (!Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
        {
            waitTime = 0.5f;
            bTween.instance.MoveTo(tmpTxtAniObj.transform, destPos, waitTime, false, bTween.eLoopType.None, Ease.Linear, true);
        }
        else
        {
            waitTime = 0.5f;
            bTween.instance.MoveTo(tmpTxtAniObj.transform, destPos, waitTime, false, bTween.eLoopType.None, Ease.Linear, true);
        }

        Singleton<SFX>.Me.AudioPlaySFX(SFXType.NumberFlyginToScore);

        PrefabsFactory.Destroy(tmpTxtAniObj, waitTime);

        CustomParticlesHandler.instance.CheckForCoinGain(Singleton<GUtility>.Me.Score, value, Singleton<GUtility>.Me.CurEMode.ScoreBonusAtEvery, destTB.transform.position);

        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(waitTime));
        Singleton<GUtility>.Me.CreateScoreParticle(GetParticlesCornerPosition());
        Singleton<MenuOptions>.Me.AddInScore(value, destTB.Tile.Status);
    }

    /// <summary>
    /// Turns each extra matched tile into bonus points: the first adds value, the second 2 × value
    /// and each further one 4 × value. With value 8 and three extras that is 8, 16 and 32. Points
    /// are added only for isMPEvent. The extras are removed from the caller's list at the end.
    /// </summary>
    private IEnumerator ExtraTileSocreEffect(int value, IList<GameObject> extAnimGOs, bool isMPEvent, TileBehaviour mainTile)
    {

        int extAnimObjCount = extAnimGOs.Count;

        CustomParticlesHandler.instance.CreateFloatingText(extAnimObjCount, value * 4, mainTile);

        for (int i = 0; i < extAnimObjCount; i++)
        {
            TextMesh t = extAnimGOs[i].GetComponentInChildren<TextMesh>();
            int multip = 0;
            if (i == 0)
            {
                multip = 1;
            }
            if (i == 1)
            {
                multip = 2;
            }
            if (i >= 2)
            {
                multip = 4;
            }
            t.text = (value * multip).ToString();
            Singleton<GUtility>.Me.CreateSmokeParticle(extAnimGOs[i].transform);
            if (!Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
            {
                bTween.instance.ScaleTo(extAnimGOs[i].transform, new Vector3(2f, 2f, 2f), 0.5f, bTween.eLoopType.None, Ease.Linear, true);
                bTween.instance.MoveTo(extAnimGOs[i].transform, GetCornerPosition(), 0.5f, false, bTween.eLoopType.None, Ease.Linear, true);
            }
            else
            {
                bTween.instance.ScaleTo(extAnimGOs[i].transform, new Vector3(5f, 5f, 5f), 0.5f, bTween.eLoopType.None, Ease.Linear, true);
                bTween.instance.MoveTo(extAnimGOs[i].transform, GetCornerPosition(), 0.5f, false, bTween.eLoopType.None, Ease.Linear, true);
            }

            yield return new WaitForEndOfFrame();

            yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.15f));
            if (isMPEvent)
            {
                Singleton<MenuOptions>.Me.AddInScore(value * multip, mainTile.Tile.Status);
                Singleton<GUtility>.Me.CreateScoreParticle(GetParticlesCornerPosition());
            }
        }
        for (int i = 0; i < extAnimObjCount; i++)
        {
            extAnimGOs.RemoveAt(0);
        }
        yield break;
    }

    /// <summary>
    /// Selection state machine used by player selections and the bot alike. With no selection, a
    /// filled tile becomes the start. With a start chosen, an empty tile becomes the destination
    /// and triggers the move. With a start chosen, a filled tile deselects when it is the same tile
    /// or becomes the new start. Selections are ignored while paused or IsMoving, and in the
    /// tutorial anywhere except the step's target.
    /// </summary>
    public void OnTileSelected(TileBehaviour clickedTB, bool isMPEvent)
    {
        if (PauseBoard.IsGamePaused)
        {
            return;
        }
        if (isMPEvent && lastdrawtime.AddSeconds(0.1f) > DateTime.Now)
        {
            return;
        }
        if (IsTurn)
        {
            // Only selections made on the player's own turn refresh the throttle time.
            lastdrawtime = DateTime.Now;
        }
        if (Singleton<GUtility>.Me.PProgress.IsTutorial || Singleton<GUtility>.Me.IsTutorailFromOption)
        {
            if (Singleton<GUtility>.Me.CurEMode.TutorialValues.Count <= tutCurStep)
            {
                return;
            }
            if (Singleton<GUtility>.Me.CurEMode.TutorialValues[tutCurStep].TargetPos == Vector2.zero)
            {
                return;
            }
            // Tutorial selections must hit the step's TargetPos exactly.
            if (clickedTB.Tile.X != (int)Singleton<GUtility>.Me.CurEMode.TutorialValues[tutCurStep].TargetPos.x || clickedTB.Tile.Y != (int)Singleton<GUtility>.Me.CurEMode.TutorialValues[tutCurStep].TargetPos.y)
            {
                return;
            }
        }
        if (IsMoving)
        {
            return;
        }

        if (GamePieces == null || GamePieces.Count == 0)
        {
            GamePieces = new List<GamePiece>();
        }
        // A finished pair from the previous move is discarded before this selection is handled.
        if (GamePieces.Count >= 2)
        {
            GamePieces = new List<GamePiece>();
        }
        if (GamePieces.Count<= 0 && clickedTB.Tile.Status == TileStatus.Filled)
        {
            SelectStartTile(clickedTB);
        }
        else if (GamePieces.Count == 1 && clickedTB.Tile.Status == TileStatus.Empty)
        {
            SelectDestinationTile(clickedTB);
            if (Singleton<GUtility>.Me.PProgress.IsTutorial || Singleton<GUtility>.Me.IsTutorailFromOption)
                TutHand.SetActive(false);
        }
        else if (GamePieces.Count == 1 && clickedTB.Tile.Status == TileStatus.Filled)
        {
            // Tiles are compared by their ToString text.
            if (startTile.Tile.ToString() == clickedTB.Tile.ToString())
            {
                DeslectStartTile();
                return;
            }
            DeslectStartTile();
            SelectStartTile(clickedTB);
            return;
        }
        // A destination was just added, so path finding, animation and merging run now.
        if (GamePieces.Count == 2)
        {
            OnGameStateChanged(isMPEvent);
        }

        if (Singleton<GUtility>.Me.PProgress.IsTutorial || Singleton<GUtility>.Me.IsTutorailFromOption)
        {
            if (tutNextStepOnEnd.Contains(tutCurStep))
            {
                TutorialStep();
            }
        }
    }

    /// <summary>
    /// Starts a looping pulse on the tile graphic and registers it with bTween so it can be stopped
    /// later. It also shows the selection marker and records the start point.
    /// </summary>
    private void SelectStartTile(TileBehaviour startTB)
    {
        GamePieces = new List<GamePiece>();
        startTile = startTB;
        OnSelectedTile(startTile.transform.parent.gameObject.transform);
        int id = bTween.instance.ScaleTo(startTile.graphicsTransform, new Vector3(0.8f, 0.8f, 1f), 0.3f, bTween.eLoopType.PingPong, Ease.Linear, true);
        bTween.instance.RegisterID(startTile.graphicsTransform.gameObject, id);
        GamePieces.Add(new GamePiece(new Point(startTB.Tile.Location.X, startTB.Tile.Location.Y)));
        Singleton<SFX>.Me.AudioPlaySFX(SFXType.SelectTiles1);
    }

    /// <summary>
    /// Stops the pulse, eases the tile back to full size, clears the selection and hides the
    /// marker. Does nothing when no start tile exists.
    /// </summary>
    private void DeslectStartTile()
    {
        if (startTile == null)
        {
            return;
        }
        bTween.instance.Stop(startTile.graphicsTransform.gameObject);
        int id = bTween.instance.ScaleTo(startTile.graphicsTransform, new Vector3(1f, 1f, 1f), 0.2f, bTween.eLoopType.None, Ease.Linear, true);
        bTween.instance.RegisterID(startTile.graphicsTransform.gameObject, id);
        GamePieces = new List<GamePiece>();
        OffSelectedTile();
    }

    /// <summary>
    /// Stops the start tile's pulse, records the destination and appends its point as the second
    /// piece.
    /// </summary>
    private void SelectDestinationTile(TileBehaviour destTB)
    {
        bTween.instance.Stop(startTile.graphicsTransform.gameObject);
        int id = bTween.instance.ScaleTo(startTile.graphicsTransform, new Vector3(1f, 1f, 1f), 0.2f, bTween.eLoopType.None, Ease.Linear, true);
        bTween.instance.RegisterID(startTile.graphicsTransform.gameObject, id);
        destinationTile = destTB;
        OffSelectedTile();
        GamePieces.Add(new GamePiece(new Point(destTB.Tile.Location.X, destTB.Tile.Location.Y)));
        Singleton<SFX>.Me.AudioPlaySFX(SFXType.DestinationTiles);
    }

    /// <summary>
    /// Moves the shared selection marker under the given tile with a fixed offset. OffSelectedTile
    /// puts it back under GUtility and hides it.
    /// </summary>
    public void OnSelectedTile(Transform parent)
    {
        Singleton<GUtility>.Me.SelectedTile.gameObject.SetActive(true);
        Singleton<GUtility>.Me.SelectedTile.parent = parent;
        Singleton<GUtility>.Me.SelectedTile.localPosition = new Vector3(0.002f, -0.006f, -1f);
        Singleton<GUtility>.Me.SelectedTile.localScale = new Vector3(1.01f, 1.02f, 1f);
    }

    public void OffSelectedTile()
    {
        Singleton<GUtility>.Me.SelectedTile.parent = Singleton<GUtility>.Me.transform;
        Singleton<GUtility>.Me.SelectedTile.gameObject.SetActive(false);
    }

    /// <summary>
    /// Column-based hex layout: x steps by 0.99, y by SPACING, and even columns shift down by half
    /// of SPACING; z is negated. Example: (2, 3) gives (1.98, 2.75, 0) and (1, 3) gives (0.99, 3.3,
    /// 0).
    /// </summary>
    private Vector3 GetWorldCoordinates(int x, int y, float z = 0)
    {
        float offset = x % 2 == 1 ? 0 : -SPACING * 0.5f;
        return new Vector3(x * 0.99f, y * SPACING + offset, -z);
    }

    private void TileChanged(TileBehaviour changedTB)
    {
        changedTB.SetMaterial();
    }

    /// <summary>
    /// Runs only when a start and a destination are both set.
    /// </summary>
    private void OnGameStateChanged(bool isMPEvent)
    {
        if (GamePieces.Count != 2)
        {
            return;
        }
        Path path = GetPath(this.GamePieces);

        DrawPath(path, isMPEvent);
    }

    /// <summary>
    /// Runs PathFind from the first piece to the last, with cost 1 per step and the straight-line
    /// distance in grid indices as the estimate. A null result means the destination is
    /// unreachable. Single throws unless exactly one tile has each coordinate.
    /// </summary>
    private Path GetPath(List<GamePiece> points)
    {
        GamePiece startPieces = points.First();
        GamePiece destPieces = points.Last();

        Tile start = this._game.AllTiles.Single(o => o.X == startPieces.Location.X && o.Y == startPieces.Location.Y);
        Tile destination = this._game.AllTiles.Single(o => o.X == destPieces.Location.X && o.Y == destPieces.Location.Y);

        Func<Tile, Tile, double> movementCost = (node1, node2) => 1;
        Func<Tile, double> estimate = t => Math.Sqrt(Math.Pow(t.X - destination.X, 2) + Math.Pow(t.Y - destination.Y, 2));
        Path path = PathFind.PathFind.FindPath(start, destination, movementCost, estimate);

        return path;
    }

    /// <summary>
    /// Opens the paid undo menu in single player when there is a snapshot to return to. While the
    /// board is moving it shows a wait message instead.
    /// </summary>
    public void UseUndo(ButtonEventArgs args)
    {
        if (Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
        {
            return;
        }
        if (Singleton<GUtility>.Me.CurPMode.Undos.Count < 2)
        {
            return;
        }

        if (IsMoving)
        {
            Singleton<GUtility>.Me.Alert = AlertType.BoardUpdate;
            Singleton<GUtility>.Me.ShowCustMessage("wait", "boardUpdate", string.Empty, MessageButtonStyle.OK);
            return;
        }

        StartCoroutine(ShowUndoMenu());
    }

    public void NoUndo(ButtonEventArgs args)
    {
    }

    /// <summary>
    /// Fills the undo menu with the coin balance and a price of twice LastUndoCost, then opens it
    /// with the refresh-then-scale sequence. Once the animation ends, the "Undo Menu" layer takes
    /// input.
    /// </summary>
    private IEnumerator ShowUndoMenu()
    {
        if (Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
        {
            yield break;
        }
        GameEngine.CurrentLayer = "Wait";
        Singleton<ScreenPowerUps>.Me.HideScreen();
        UndoPowerCoinB.text = Singleton<GUtility>.Me.PProgress.Coins.ToString();
        UndoCost.text = (Singleton<GUtility>.Me.CurPMode.LastUndoCost * 2).ToString();
        SetLayerOnAll(Singleton<MenuOptions>.Me.UndoConfMenu, LayerMask.NameToLayer("NoRender"));
        Singleton<GUtility>.Me.ScaleObjTo_1_1_1_forLang(new List<GameObject> { Singleton<MenuOptions>.Me.UndoConfMenu });
        Singleton<MenuOptions>.Me.UndoConfMenu.SetActive(true);

        PowerUndoMsgTT.Refresh();
        PowerUndoTitleTT.Refresh();
        PowerUndoNoBtnTT.Refresh();
        PowerUndoYesBtnTT.Refresh();

        yield return new WaitForEndOfFrame();
        Singleton<GUtility>.Me.ScaleObjTo_0_0_1_forLang(new List<GameObject> { Singleton<MenuOptions>.Me.UndoConfMenu });

        SetLayerOnAll(Singleton<MenuOptions>.Me.UndoConfMenu, LayerMask.NameToLayer("UI"));

        if (PowerUndoMsg.text.ToLower().Contains("x"))
        {
            PowerUndoMsg.text = PowerUndoMsg.text.Replace("x", string.Empty);
            PowerUndoMsg.text = PowerUndoMsg.text.Replace("X", string.Empty);
        }

        iTween.ScaleTo(Singleton<MenuOptions>.Me.UndoConfMenu, iTween.Hash("x", 1, "y", 1, "time", 0.3f));
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.34f));
        GameEngine.CurrentLayer = "Undo Menu";
        Singleton<GUtility>.Me.CurMenu = Menus.UndoPower;
    }

    /// <summary>
    /// Closes the undo menu and handles its answer. Yes without enough coins sets StoreVia to
    /// UndoPower, so a later purchase can resume the undo. Yes with enough coins undoes and resumes
    /// from an end-of-game screen. Any other answer shows the power-ups screen again if it was
    /// active.
    /// </summary>
    private IEnumerator UndoButton(ButtonEventArgs args)
    {
        GameEngine.CurrentLayer = "Wait";
        iTween.ScaleTo(Singleton<MenuOptions>.Me.UndoConfMenu, iTween.Hash("x", 0, "y", 0, "time", 0.3f));
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.34f));
        Singleton<MenuOptions>.Me.UndoConfMenu.SetActive(false);
        GameEngine.CurrentLayer = "Game Play";
        Singleton<GUtility>.Me.CurMenu = Menus.GamePlay;
        if (args.Data.ToLower() == "yes")
        {
            if (Singleton<GUtility>.Me.PProgress.Coins < Singleton<GUtility>.Me.CurPMode.LastUndoCost * 2)
            {
                Singleton<GUtility>.Me.StoreVia = StoreOrigan.UndoPower;
                Singleton<GUtility>.Me.NotEnoughCoin("continueGame");
            }
            else
            {
                TakeUndoStep();
                StartGameAfterEndScreenPowerUp();
            }
        }
        else if (Singleton<ScreenPowerUps>.Me != null)
        {
            Singleton<ScreenPowerUps>.Me.ShowScreenIfActivated();
        }
    }

    /// <summary>
    /// Doubles the stored price and charges the new figure: with 50 stored it charges 100, and the
    /// next menu shows 200. It drops the current snapshot and restores the one below it. The
    /// following GenData2Save finds the restored board equal to the newest snapshot, so it adds
    /// none.
    /// </summary>
    private void TakeUndoStep()
    {
        DeslectStartTile();
        Singleton<GUtility>.Me.CurPMode.LastUndoCost *= 2;
        Singleton<GUtility>.Me.AddInCoin(-Singleton<GUtility>.Me.CurPMode.LastUndoCost);
        Singleton<GUtility>.Me.CurPMode.Undos.RemoveAt(0);
        string boardData = Singleton<GUtility>.Me.CurPMode.Undos[0].LastBoard;
        UndoButtonObj.SetDisable(Singleton<GUtility>.Me.CurPMode.Undos.Count < 2);
        FillData(boardData);
        GenData2Save();
        PluginManager.LogEvent("action_undo_succes");
    }

    /// <summary>
    /// Needs at least PowerClear + 2 clearable tiles before offering the power; PowerClear 5 needs
    /// 7. The message's X and x placeholders are filled with that number.
    /// </summary>
    public void UserPower(ButtonEventArgs args)
    {
        if (Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
        {
            return;
        }
        if (IsMoving)
        {
            Singleton<GUtility>.Me.Alert = AlertType.BoardUpdate;
            Singleton<GUtility>.Me.ShowCustMessage("wait", "boardUpdate", string.Empty, MessageButtonStyle.OK);
            return;
        }

        clearableTiles = GetClearableTile();
        if (clearableTiles.Count < Singleton<GUtility>.Me.CurEMode.PowerClear + 2)
        {
            string[] valueList = { (Singleton<GUtility>.Me.CurEMode.PowerClear + 2).ToString(), (Singleton<GUtility>.Me.CurEMode.PowerClear + 2).ToString() };
            string[] keyList = { "X", "x" };
            Singleton<GUtility>.Me.ShowCustMessage("oops", "needAtleast7Tiles", string.Empty, MessageButtonStyle.OK, valueList, keyList);
        }
        else
        {
            StartCoroutine(ShowPowerMenu());
        }
    }

    /// <summary>
    /// Filled tiles whose current value appears in the mode's TileToClear list.
    /// </summary>
    private List<TileBehaviour> GetClearableTile()
    {
        IEnumerable<Tile> filledTiles = _game.FilledTiles;
        List<TileBehaviour> list = new List<TileBehaviour>();
        TileBehaviour tb;
        foreach (Tile tile in filledTiles)
        {
            tb = _gameBoard[tile.X, tile.Y].GetComponentInChildren<TileBehaviour>();
            if (tb != null && Singleton<GUtility>.Me.CurEMode.TileToClear.Contains(tb.CurrentValue))
                list.Add(tb);
        }

        return list;
    }

    /// <summary>
    /// Fills the remove-tile menu with twice LastPowerCost and the coin balance, then opens it with
    /// the refresh-then-scale sequence. After that it hands input to the "Power Up" layer.
    /// </summary>
    private IEnumerator ShowPowerMenu()
    {
        if (Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
        {
            yield break;
        }
        GameEngine.CurrentLayer = "Wait";
        Singleton<ScreenPowerUps>.Me.HideScreen();
        PowerCost.text = (Singleton<GUtility>.Me.CurPMode.LastPowerCost * 2).ToString();
        RemovePowerCoinB.text = Singleton<GUtility>.Me.PProgress.Coins.ToString();

        SetLayerOnAll(Singleton<MenuOptions>.Me.PowerConfMenu, LayerMask.NameToLayer("NoRender"));
        Singleton<GUtility>.Me.ScaleObjTo_1_1_1_forLang(new List<GameObject> { Singleton<MenuOptions>.Me.PowerConfMenu });
        Singleton<MenuOptions>.Me.PowerConfMenu.SetActive(true);
        PowerRemoveTitleTT.Refresh(Singleton<GUtility>.Me.CurEMode.PowerClear.ToString());
        PowerRemoveMsgTT.Refresh();
        PowerRemoveYesBtnTT.Refresh();
        PowerRemoveNoBtnTT.Refresh();
        yield return new WaitForEndOfFrame();
        Singleton<GUtility>.Me.ScaleObjTo_0_0_1_forLang(new List<GameObject> { Singleton<MenuOptions>.Me.PowerConfMenu });
        SetLayerOnAll(Singleton<MenuOptions>.Me.PowerConfMenu, LayerMask.NameToLayer("UI"));

        if (PowerRemoveMsg.text.ToLower().Contains("x"))
        {
            PowerRemoveMsg.text = PowerRemoveMsg.text.Replace("x", string.Empty);
            PowerRemoveMsg.text = PowerRemoveMsg.text.Replace("X", string.Empty);
        }

        iTween.ScaleTo(Singleton<MenuOptions>.Me.PowerConfMenu, iTween.Hash("x", 1, "y", 1, "time", 0.3f));
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.34f));
        GameEngine.CurrentLayer = "Power Up";
        Singleton<GUtility>.Me.CurMenu = Menus.RemoveTilePower;
    }

    /// <summary>
    /// Closes the remove-tile menu and handles its answer. Yes without enough coins routes to the
    /// store with StoreVia set to RemoveTilePower. Yes with enough coins clears tiles and resumes
    /// from an end-of-game screen. Any other answer shows the power-ups screen again if it was
    /// active.
    /// </summary>
    private IEnumerator PowerUp(ButtonEventArgs args)
    {
        GameEngine.CurrentLayer = "Wait";
        iTween.ScaleTo(Singleton<MenuOptions>.Me.PowerConfMenu, iTween.Hash("x", 0, "y", 0, "time", 0.3f));
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.34f));
        Singleton<MenuOptions>.Me.PowerConfMenu.SetActive(false);
        GameEngine.CurrentLayer = "Game Play";
        if (args.Data.ToLower() == "yes")
        {
            if (Singleton<GUtility>.Me.PProgress.Coins < Singleton<GUtility>.Me.CurPMode.LastPowerCost * 2)
            {
                Singleton<GUtility>.Me.StoreVia = StoreOrigan.RemoveTilePower;
                Singleton<GUtility>.Me.NotEnoughCoin("continueGame");
                yield break;
            }
            else
            {
                ClearFewTiles();
                StartGameAfterEndScreenPowerUp();
            }
        }
        else if (Singleton<ScreenPowerUps>.Me != null)
        {
            Singleton<ScreenPowerUps>.Me.ShowScreenIfActivated();
        }
        Singleton<GUtility>.Me.CurMenu = Menus.GamePlay;
    }

    /// <summary>
    /// Charges twice the stored price and doubles that price. It then empties PowerClear distinct
    /// random tiles from clearableTiles, drawing again when an index is already used. The list must
    /// hold at least PowerClear tiles, which UserPower ensures with a margin of two. Afterwards the
    /// preview is rebuilt if GenMatch changed, the undo history is cleared and the board is saved.
    /// </summary>
    private void ClearFewTiles()
    {
        Singleton<GUtility>.Me.AddInCoin(-(Singleton<GUtility>.Me.CurPMode.LastPowerCost * 2));
        Singleton<GUtility>.Me.CurPMode.LastPowerCost *= 2;

        List<int> list = new List<int>();
        DeslectStartTile();
        for (int i = 0; i < Singleton<GUtility>.Me.CurEMode.PowerClear; i++)
        {
            int index;
            do
            {
                index = UnityEngine.Random.Range(0, clearableTiles.Count);
            } while (list.Contains(index));
            list.Add(index);
            clearableTiles[index].SetValue(0, false);
        }
        if (GenMatch != lastGenNoCount)
        {
            StartCoroutine(GetRand(GenMatch));
        }
        ClearUndo();
        GenData2Save();
        PluginManager.LogEvent("action_remove_5_cells_succes");
    }

    /// <summary>
    /// Includes inactive children, so a menu can be relayered before it is shown.
    /// </summary>
    public static void SetLayerOnAll(GameObject obj, int layer)
    {
        foreach (Transform tr in obj.GetComponentsInChildren<Transform>(true))
        {
            tr.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Does nothing unless the end-of-game power-ups screen is active. In that case it restores
    /// gameplay state, clears the shortage flag and queues a new preview.
    /// </summary>
    public void StartGameAfterEndScreenPowerUp()
    {
        if (Singleton<ScreenPowerUps>.Me.ScreenPowerUpActivated)
        {
            Singleton<ScreenPowerUps>.Me.HideScreen();
            GameEngine.CurrentLayer = "Game Play";
            Singleton<GUtility>.Me.CurMenu = Menus.GamePlay;
            Singleton<GUtility>.Me.GameStatus = GamePlayState.Gameplay;
            isNoEnoughEmptyCell = false;
            Singleton<ScreenPowerUps>.Me.DeactivatedScreen();
            StartCoroutine(GetRand(GenMatch));
        }
    }

    /// <summary>
    /// Shown once per mode progress: IsPowerHelpShown is set before the screen opens. After the
    /// screen animates in, the tutorial hand moves to the HUD camera next to the power icon and
    /// swings back and forth horizontally.
    /// </summary>
    private IEnumerator ShowPowerHelp()
    {
        if (Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
        {
            yield break;
        }
        Singleton<MenuOptions>.Me.InRegularMenu();
        Singleton<GUtility>.Me.CurPMode.IsPowerHelpShown = true;

        PowerCost.text = (Singleton<GUtility>.Me.CurPMode.LastPowerCost * 2).ToString();
        GameEngine.CurrentLayer = "Wait";
        SetLayerOnAll(Singleton<MenuOptions>.Me.PowerHelpScreen, LayerMask.NameToLayer("NoRender"));
        Singleton<GUtility>.Me.ScaleObjTo_1_1_1_forLang(new List<GameObject> { Singleton<MenuOptions>.Me.PowerHelpScreen });
        Singleton<MenuOptions>.Me.PowerHelpScreen.SetActive(true);

        PowerHelpTitleTT.Refresh();
        PowerHelpMsgTT.Refresh(Singleton<GUtility>.Me.CurEMode.PowerClear.ToString());
        PowerHelpOKBtnTT.Refresh();
        yield return new WaitForEndOfFrame();
        Singleton<GUtility>.Me.ScaleObjTo_0_0_1_forLang(new List<GameObject> { Singleton<MenuOptions>.Me.PowerHelpScreen });
        SetLayerOnAll(Singleton<MenuOptions>.Me.PowerHelpScreen, LayerMask.NameToLayer("UI"));

        iTween.ScaleTo(Singleton<MenuOptions>.Me.PowerHelpScreen, iTween.Hash("x", 1, "y", 1, "time", 0.5f));
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.54f));
        Singleton<GUtility>.Me.ChangeCam(TutHand, GPCam, HUDCam);
        // The hand is offset 0.5 right and 0.33 up from the power icon, with z set to -3.
        Vector3 tutHandPos = PowerIcon.transform.position;
        tutHandPos.x += 0.5f;
        tutHandPos.z = -3f;
        tutHandPos.y += 0.33f;
        TutHand.transform.position = tutHandPos;
        TutHand.transform.localEulerAngles = new Vector3(0, 180, 245);
        TutHand.SetActive(true);
        iTween.MoveFrom(TutHand, iTween.Hash("x", -1.8f, "time", 1f, "isLocal",
                                             true, "looptype", "pingpong", "easeType", iTween.EaseType.linear));
        GameEngine.CurrentLayer = "Power Help";
        isPowerHelpScreen = true;
    }

    /// <summary>
    /// Brawl4 shows the decorating tutorial instead of the generic brawl help. Other brawl modes
    /// get their title and description keys from GameModesHandler.
    /// </summary>
    private IEnumerator ShowBrawlHelp()
    {
        if (Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
        {
            yield break;
        }
        Singleton<MenuOptions>.Me.InRegularMenu();
        Singleton<GUtility>.Me.CurPMode.IsPowerHelpShown = true;

        if (Singleton<GUtility>.Me.CurPMode.ModeName == GameModes.Brawl4)
        {
            if (DecoratingSpreeTutorial.Me != null)
            {
                DecoratingSpreeTutorial.Me.ShowScreen();
            }
            yield break;
        }

        GameEngine.CurrentLayer = "Wait";
        SetLayerOnAll(Singleton<MenuOptions>.Me.BrawlHelpScreen, LayerMask.NameToLayer("NoRender"));
        Singleton<GUtility>.Me.ScaleObjTo_1_1_1_forLang(new List<GameObject> { Singleton<MenuOptions>.Me.BrawlHelpScreen });
        Singleton<MenuOptions>.Me.BrawlHelpScreen.SetActive(true);

        if (GameModesHandler.IsBrawlMode(Singleton<GUtility>.Me.CurPMode.ModeName))
        {
            BrawlHelpTitleTT.SetKey(GameModesHandler.GetBrawlTitleKey(Singleton<GUtility>.Me.CurPMode.ModeName));
            BrawlHelpMsgTT.SetKey(GameModesHandler.GetBrawlDescriptionKey(Singleton<GUtility>.Me.CurPMode.ModeName));
            BrawlHelpOKBtnTT.Refresh();
        }

        yield return new WaitForEndOfFrame();
        Singleton<GUtility>.Me.ScaleObjTo_0_0_1_forLang(new List<GameObject> { Singleton<MenuOptions>.Me.BrawlHelpScreen });
        SetLayerOnAll(Singleton<MenuOptions>.Me.BrawlHelpScreen, LayerMask.NameToLayer("UI"));

        iTween.ScaleTo(Singleton<MenuOptions>.Me.BrawlHelpScreen, iTween.Hash("x", 1, "y", 1, "time", 0.5f));
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.54f));
        GameEngine.CurrentLayer = "Brawl Help";
        isPowerHelpScreen = true;
    }

    /// <summary>
    /// Closes the power help and returns the hand to the gameplay camera, hidden, before play
    /// resumes.
    /// </summary>
    private IEnumerator PowerHelp(ButtonEventArgs args)
    {
        GameEngine.CurrentLayer = "Wait";
        iTween.ScaleTo(Singleton<MenuOptions>.Me.PowerHelpScreen, iTween.Hash("x", 0, "y", 0, "time", 0.5f));
        Singleton<GUtility>.Me.ChangeCam(TutHand, HUDCam, GPCam);
        iTween.Stop(TutHand);
        TutHand.SetActive(false);
        Singleton<MenuOptions>.Me.PowerHelpScreen.SetActive(false);
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.54f));
        GameEngine.CurrentLayer = "Game Play";
        isPowerHelpScreen = false;
    }

    /// <summary>
    /// Closes the brawl help and, after the same pause as the power help, hands input back to
    /// gameplay.
    /// </summary>
    private IEnumerator CloseBrawlHelp(ButtonEventArgs args)
    {
        GameEngine.CurrentLayer = "Wait";
        iTween.ScaleTo(Singleton<MenuOptions>.Me.BrawlHelpScreen, iTween.Hash("x", 0, "y", 0, "time", 0.5f));
        Singleton<GUtility>.Me.ChangeCam(TutHand, HUDCam, GPCam);
        Singleton<MenuOptions>.Me.BrawlHelpScreen.SetActive(false);
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.54f));
        GameEngine.CurrentLayer = "Game Play";
        isPowerHelpScreen = false;
    }

    /// <summary>
    /// Attaches the ripple to the given object, slightly behind it, and plays it.
    /// </summary>
    private void StartHexRipples(GameObject go)
    {
        HexRipple.gameObject.SetActive(true);
        HexRipple.transform.parent = go.transform;
        HexRipple.transform.localPosition = new Vector3(0, 0, 0.25f);
        HexRipple.Play();
    }

    private void StopHexRipples()
    {
        // Detaches the ripple so it no longer follows the icon, then stops and hides it.
        HexRipple.transform.parent = null;
        HexRipple.Stop();
        HexRipple.gameObject.SetActive(false);
    }

    #region BLOCK-MOVE

    /// <summary>
    /// One-second blocked-move effect. Input is locked, the start and destination play their
    /// blocking animation, other filled cells flash, and a dashed line with a pulsing cross joins
    /// the two points. Everything is restored afterwards. It needs GamePieces to hold the start and
    /// destination, as they do when DrawPath gets a null path.
    /// </summary>
    private IEnumerator ShowBlockEffect()
    {
        GameEngine.CurrentLayer = "Wait";
        IsMoving = true;
        float randTime = 0;

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (_gameBoard != null && _gameBoard[i, j] != null)
                {
                    TileBehaviour tb = GetTileBehaviour(i, j);
                    if (tb == null) { continue; }
                    bTween.instance.Stop(tb.gameObject);

                    if (GamePieces.First().X == i && GamePieces.First().Y == j)
                    { tb.StartBlockinAnimation(); }
                    else if (GamePieces.Last().X == i && GamePieces.Last().Y == j)
                    { tb.StartBlockinAnimation(); }
                    else if (tb.CurrentValue > 0)
                    {
                        // Each flashing cell gets its own period between 0.15 and 0.18 s, so the
                        // cells do not blink in step.
                        randTime = UnityEngine.Random.Range(0.15f, 0.18f);
                        int id = bTween.instance.ColorTo(tb.TextM, tb.CellCInfo.BG, randTime, bTween.eLoopType.None, Ease.Linear, true);
                        bTween.instance.RegisterID(tb.gameObject, id);

                        id = bTween.instance.AlphaTo(tb.cell, 0f, randTime, bTween.eLoopType.PingPong, Ease.Linear, true);
                        bTween.instance.RegisterID(tb.gameObject, id);

                        id = bTween.instance.AlphaTo(tb.shadowCellBorder, 0f, randTime, bTween.eLoopType.PingPong, Ease.Linear, true);
                        bTween.instance.RegisterID(tb.gameObject, id);
                    }
                }
            }
        }

        Singleton<GUtility>.Me.LineRend.gameObject.SetActive(true);
        Vector3 sp = _gameBoard[GamePieces.First().X, GamePieces.First().Y].transform.position;
        Vector3 ep = _gameBoard[GamePieces.Last().X, GamePieces.Last().Y].transform.position;
        BlockMsgBottomParGObj.SetActive(true);
        sp.z = 0;
        ep.z = 0;
        Singleton<GUtility>.Me.LineRend.SetVertexCount(2);
        Singleton<GUtility>.Me.LineRend.SetPosition(0, sp);
        Singleton<GUtility>.Me.LineRend.SetPosition(1, ep);

        // Dash tiling is the rounded line length times 3. A bounds size of 2.4 rounds to 2 and
        // tiles 6 times.
        int dashRepeat = (int)Math.Round(Singleton<GUtility>.Me.LineRend.bounds.size.magnitude, 0, MidpointRounding.AwayFromZero) * 3;
        Singleton<GUtility>.Me.LineRend.material.mainTextureScale = new Vector2(dashRepeat, 1f);
        Vector3 crossImagePos = Singleton<GUtility>.Me.LineRend.bounds.center;
        crossImagePos.z -= 1;
        Singleton<GUtility>.Me.BlockImage.position = crossImagePos;

        Singleton<GUtility>.Me.BlockImage.gameObject.SetActive(true);
        iTween.ScaleTo(Singleton<GUtility>.Me.BlockImage.gameObject, iTween.Hash("x", 1.2f, "y", 1.2f, "time", 0.15f,
                                                                                 "looptype", "pingpong", "easeType", iTween.EaseType.linear,
                                                                                 "name", "blockAnimation"));
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(1f));

        DisableBlockEffects();

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (_gameBoard != null && _gameBoard[i, j] != null)
                {
                    TileBehaviour tb = GetTileBehaviour(i, j);
                    if (tb == null) { continue; }
                    bTween.instance.Stop(tb.gameObject);

                    if (GamePieces.First().X == i && GamePieces.First().Y == j)
                    { tb.StopBlockinAnimation(); }
                    else if (GamePieces.Last().X == i && GamePieces.Last().Y == j)
                    { tb.StopBlockinAnimation(); }
                    else if (tb.CurrentValue > 0)
                    {
                        if (tb != null)
                        {
                            // Reapplying the current value resets the cell's colours before they
                            // fade back in.
                            tb.SetValue(tb.CurrentValue, false);
                        }
                        bTween.instance.ColorTo(tb.TextM, Color.white, 0.15f, bTween.eLoopType.None, Ease.Linear, true);
                        bTween.instance.AlphaTo(tb.cell, 1f, 0.15f, bTween.eLoopType.None, Ease.Linear, true);
                        bTween.instance.AlphaTo(tb.shadowCellBorder, 1f, 0.15f, bTween.eLoopType.None, Ease.Linear, true);
                    }
                }
            }
        }
        IsMoving = false;
        GameEngine.CurrentLayer = "Game Play";
    }

    public void DisableBlockEffects()
    {
        BlockMsgBottomParGObj.SetActive(false);
        Singleton<GUtility>.Me.LineRend.SetVertexCount(0);
        Singleton<GUtility>.Me.LineRend.gameObject.SetActive(false);
        iTween.Stop(Singleton<GUtility>.Me.BlockImage.gameObject);
        Singleton<GUtility>.Me.BlockImage.localScale = new Vector3(1f, 1f, 1f);
        Singleton<GUtility>.Me.BlockImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows a centred translated message: msg when given, otherwise yourTurn or timesUp. The
    /// background colour depends on PlayerState and isTurnS. With wait &gt; 0 it hides itself after
    /// that many seconds; otherwise it stays until HideOtherMessages runs.
    /// </summary>
    public IEnumerator ShowOtherMessage(bool isTurnS, float wait = 1, string msg = "")
    {
        SetLayerOnAll(MPMessages, LayerMask.NameToLayer("NoRender"));
        Singleton<GUtility>.Me.ScaleObjTo_1_1_1_forLang(new List<GameObject> { MPMessages });

        string fMessage;
        if (string.IsNullOrEmpty(msg))
        {
            fMessage = (isTurnS) ? "yourTurn" : "timesUp";
        }
        else
        {
            fMessage = msg;
        }
        MPMesCenter.text = string.Empty;
        MPMesCenterTT.key = fMessage;
        MPMesCenterTT.Refresh();
        // Removes any "-1" left in the refreshed text.
        MPMesCenter.text = MPMesCenter.text.Replace("-1", string.Empty);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Singleton<GUtility>.Me.ScaleObjTo_0_0_1_forLang(new List<GameObject> { MPMessages });

        ttFadeTempColor = MPMessageBGRnd.material.GetColor("_Color");
        ttFadeTempColor.a = 0.7f;
        MPMessageBGRnd.material.SetColor("_Color", ttFadeTempColor);
        SetLayerOnAll(MPMessages, LayerMask.NameToLayer("UI"));
        MPMessgeBG.color = (Singleton<GUtility>.Me.PlayerState == PlayerStates.InRoomAs1st && isTurnS) ? Singleton<GUtility>.Me.PColors[1] :
            Singleton<GUtility>.Me.PColors[2];
        MPMessgeBGShadow.color = (Singleton<GUtility>.Me.PlayerState == PlayerStates.InRoomAs1st && isTurnS) ? Singleton<GUtility>.Me.PShadowColors[1] :
            Singleton<GUtility>.Me.PShadowColors[2];
        iTween.ScaleTo(MPMessages, iTween.Hash("x", 1, "y", 1, "time", 0.15f, "ignoretimescale", true, "isLocal", true, "easeType", iTween.EaseType.easeOutBounce));
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0.19f));
        if (wait > 0)
        {
            yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(wait));
            HideOtherMessages();
        }
    }

    /// <summary>
    /// Shrinks the message over 0.15 s. FroceHideOtherMessages sets the scale to zero 0.2 s later,
    /// so it ends hidden even if the tween does not finish.
    /// </summary>
    public void HideOtherMessages()
    {
        iTween.Stop(MPMessages);
        iTween.ScaleTo(MPMessages, iTween.Hash("x", 0, "y", 0, "time", 0.15f, "ignoretimescale", true, "isLocal", true));
        Invoke("FroceHideOtherMessages", 0.2f);
    }

    public void FroceHideOtherMessages()
    {
        MPMessages.transform.localScale = new Vector3(0, 0, 0);
    }
    #endregion
    #region AIPlayer

    /// <summary>
    /// Plays one bot turn. It picks the timing tier, decides whether a blocking move is due and
    /// takes the move. It then waits for the move to finish plus a random MinTimeNM–MaxTimeNM
    /// pause, and starts itself again if the bot may still act.
    /// </summary>
    private IEnumerator StartAI()
    {
        if (!CheckIsTakeBotMove())
        {
            yield break;
        }
        aiTiming = GetAITiming();

        Singleton<GUtility>.Me.IsTime4BM = false;
        // A blocking move is due once MoveCount4BM exceeds the tier's BlockMoveAfter. TakeMove
        // resets the counter when it uses one.
        if (Singleton<GUtility>.Me.MoveCount4BM > Singleton<GUtility>.Me.BotTypes[AI_INDEX].Timing[aiTiming].BlockMoveAfter)
        {
            Singleton<GUtility>.Me.IsTime4BM = true;
        }

        yield return StartCoroutine(TakeMove(Singleton<GUtility>.Me.IsTime4BM));
        yield return StartCoroutine(WaitTillIsMoving());

        minWait = Singleton<GUtility>.Me.BotTypes[AI_INDEX].Timing[aiTiming].MinTimeNM;
        maxWait = Singleton<GUtility>.Me.BotTypes[AI_INDEX].Timing[aiTiming].MaxTimeNM;
        float randWiat = UnityEngine.Random.Range(minWait, maxWait);
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(randWiat));

        if (!CheckIsTakeBotMove())
        {
            yield break;
        }

        StartCoroutine(StartAI());
    }

    /// <summary>
    /// Returns false unless GameStatus is Gameplay, and false while IsMoving. In bot games it is
    /// also false on the player's turn or while IsBotTurn is off.
    /// </summary>
    public bool CheckIsTakeBotMove()
    {
        bool isTBM = true;
        if (!Singleton<GUtility>.Me.GameStatus.Equals(GamePlayState.Gameplay))
        {
            isTBM = false;
        }
        if (Singleton<GUtility>.Me.IsBotPlay)
        {
            if (IsTurn || !IsBotTurn)
            {
                isTBM = false;
            }
        }
        if (IsMoving)
        {
            isTBM = false;
        }
        return isTBM;
    }

    /// <summary>
    /// Runs scan, evaluation and ranking in order, each depending on the lists built by the step
    /// before.
    /// </summary>
    public IEnumerator IdentifyAllPosibleMove()
    {
        if (!CheckIsTakeBotMove())
        {
            yield break;
        }
        yield return StartCoroutine(ScanCurrentBoard());

        yield return StartCoroutine(GetMoveResults());

        yield return StartCoroutine(FilterMoveResult());
    }

    /// <summary>
    /// For every filled tile, records its current same-value group (CurChain). For every empty cell
    /// it records the group the tile would join there, whether that is the same group, and the path
    /// length or blockage. That means one path search per filled-empty pair. Depending on the bot
    /// profile it then drops destinations that keep the same group, and those that join a smaller
    /// one, as long as other choices remain.
    /// </summary>
    public IEnumerator ScanCurrentBoard()
    {
        if (!CheckIsTakeBotMove())
        {
            yield break;
        }
        this.emptyTiles = this._game.AvailableTiles.ToList();
        this.filledTiles = this._game.FilledTiles.ToList();
        moveableTiles = new List<CellTarget>();
        blockedResults = new List<MoveResult>();

        int newUniqueChain = 0;
        if (this.filledTiles != null)
        {
            filledTiles.ForEach(ftOri =>
            {
                TileBehaviour ftmpTB = GetTileBehaviour(ftOri.X, ftOri.Y);

                CellTarget target = new CellTarget();
                List<DestiInfo> destinations = new List<DestiInfo>();
                int oTileVal = ftmpTB.CurrentValue;
                target.Slot = ftOri;
                // The origin is pre-visited, so CurChain excludes the tile itself.
                List<Model.Tile> oldChain = new List<Tile>();
                List<string> visited = new List<string> { ftOri.ToString() };
                GetCellTarget(ftOri, ref visited, ref oldChain, oTileVal);

                oldChain.ForEach(q => { target.CurChain.Add(q.ToString()); });

                emptyTiles.ForEach(dt =>
                {
                    List<Model.Tile> newChain = new List<Tile>();
                    // Both the origin and the candidate cell are pre-visited: the origin will be
                    // empty after the move, and the candidate is the tile's new position.
                    visited = new List<string> { ftOri.ToString(), dt.ToString() };
                    GetCellTarget(dt, ref visited, ref newChain, oTileVal);
                    // Same chain means a non-empty new group of the same size whose members are
                    // all in CurChain.
                    bool isSameChain = true;
                    if (newChain.Count > 0 && target.CurChain.Count == newChain.Count)
                    {
                        newChain.ForEach(r =>
                        {
                            if (!target.CurChain.Contains(r.ToString()))
                            {
                                isSameChain = false;
                            }
                        });
                    }
                    else
                    {
                        isSameChain = false;
                    }

                    var tmpGamePieces = new List<GamePiece>();
                    tmpGamePieces.Add(new GamePiece(new Point(ftOri.Location.X, ftOri.Location.Y)));
                    tmpGamePieces.Add(new GamePiece(new Point(dt.Location.X, dt.Location.Y)));
                    PathFind.Path path = GetPath(tmpGamePieces);

                    DestiInfo di = new DestiInfo();
                    di.Dest = dt;
                    di.SameChain = isSameChain;
                    newChain.ForEach(q =>
                    {
                        di.NewChain.Add(q.ToString());
                    });

                    if (path != null)
                    {
                        // A found path's TotalCost becomes the step count; a missing path marks
                        // the destination as blocked with 0 steps.
                        di.Steps = (int)path.TotalCost;
                        di.IsBlocked = false;
                    }
                    else
                    {
                        di.Steps = 0;
                        di.IsBlocked = true;
                    }
                    destinations.Add(di);
                });
                // Sorted by DestiInfo's own comparison.
                destinations.Sort();
                target.Desti = destinations;
                moveableTiles.Add(target);
            });

            newUniqueChain = 0;
            // Counts the destinations that change the tile's group.
            moveableTiles.ForEach(ti => { newUniqueChain += ti.Desti.Where(ip => ip.SameChain == false).ToList().Count; });

            if (!Singleton<GUtility>.Me.BotTypes[AI_INDEX].IsCreateSameChain && newUniqueChain > 0)
            {
                moveableTiles.ForEach(ti =>
                {
                    ti.Desti.RemoveAll(d => d.SameChain == true);
                });
            }

            if (!Singleton<GUtility>.Me.BotTypes[AI_INDEX].IsCreateSmallChain && newUniqueChain > 0)
            {
                int removedChains = 0;
                int rChain = 0;
                moveableTiles.ForEach(ti =>
                {
                    rChain = 0;
                    rChain = ti.Desti.Where(d => ti.CurChain.Count > d.NewChain.Count).ToList().Count;
                    removedChains += rChain;
                });

                // Smaller-group destinations are removed only if doing so still leaves a
                // group-changing one. Example: with 10 changing destinations of which 4 are
                // smaller, the 4 are removed; if all 10 were smaller, none are.
                if (removedChains < newUniqueChain)
                {
                    moveableTiles.ForEach(ti =>
                    {
                        ti.Desti.RemoveAll(d => ti.CurChain.Count > d.NewChain.Count);
                    });
                }
            }
        }
        // Forces a full collection after the scan's many temporary lists.
        GC.Collect();
    }

    /// <summary>
    /// Evaluates every remaining origin–destination pair into a MoveResult.
    /// </summary>
    private IEnumerator GetMoveResults()
    {
        MoveResult tmp = null;
        moveResults = new List<MoveResult>();

        moveableTiles.ForEach(o =>
        {
            o.Desti.ForEach(p =>
            {
                tmp = IdentifyMoveResult(o.Slot, p);
                if (tmp != null)
                {
                    moveResults.Add(tmp);
                }
            });
        });
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0f));
    }

    /// <summary>
    /// Splits the scanned results into three ranked lists. The first holds blocked moves worth
    /// forcing: a merge or a group of at least 3. The second holds unblocked merges. The third
    /// holds unblocked non-merges with a group longer than 1, or all non-merges when none qualify.
    /// The comparer type names come from the bot profile and are instantiated by reflection.
    /// </summary>
    private IEnumerator FilterMoveResult()
    {
        combMoveCount = -1;
        noncombMoveCount = -1;

        string combComparerName = Singleton<GUtility>.Me.BotTypes[COMB_SELCTION].CombinatonComparer.Replace(" ", string.Empty);
        string nonCombComparerName = Singleton<GUtility>.Me.BotTypes[NCOMB_SELCTION].NonCombinatonComparer.Replace(" ", string.Empty);
        IComparer<MoveResult> combComparer = GetInstance(combComparerName) as IComparer<MoveResult>;
        IComparer<MoveResult> nonCombComparer = GetInstance(nonCombComparerName) as IComparer<MoveResult>;

        if (moveResults != null)
        {
            blockedResults = moveResults.Where(o => o.IsBlocked == true).ToList();
            if (blockedResults != null)
            {
                blockedResults.RemoveAll(bmr => bmr.IsMearge == false && bmr.ChainLength < 3);
                blockedResults.Sort(combComparer);
            }

            moveResults.RemoveAll(d => d.IsBlocked == true);

            combMoveResults = moveResults.Where(o => o.IsMearge == true).ToList();
            if (combMoveResults != null)
            {
                combMoveResults.Sort(combComparer);
                combMoveCount = combMoveResults.Count;
            }

            noncombMoveResults = moveResults.Where(o => o.IsMearge == false && o.ChainLength > 1).ToList();
            if (noncombMoveResults != null)
            {
                noncombMoveCount = noncombMoveResults.Count;
                if (noncombMoveCount <= 0)
                {
                    noncombMoveResults = moveResults.Where(o => o.IsMearge == false).ToList();
                }
                noncombMoveCount = noncombMoveResults.Count;
                noncombMoveResults.Sort(nonCombComparer);
            }
        }
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0f));
    }

    /// <summary>
    /// Chooses the best merge, or else the best non-merge; a due blocking move replaces either. It
    /// then selects the origin and, after a random MinTimeNT–MaxTimeNT pause, the destination
    /// through OnTileSelected, checking between steps that the bot may still act.
    /// </summary>
    public IEnumerator TakeMove(bool isBlockMove = false)
    {
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(0f));
        if (!CheckIsTakeBotMove())
        {
            yield break;
        }
        yield return StartCoroutine(IdentifyAllPosibleMove());
        if (!CheckIsTakeBotMove())
        {
            yield break;
        }
        moveToTake = null;

        if (combMoveResults != null && combMoveCount > 0)
        {
            moveToTake = combMoveResults[0];
        }
        else if (noncombMoveResults != null && noncombMoveCount > 0)
        {
            moveToTake = noncombMoveResults[0];
        }

        // Using a blocking move resets the counter and flag that StartAI uses to schedule the next
        // one.
        if (isBlockMove && blockedResults != null && blockedResults.Count > 0)
        {
            Singleton<GUtility>.Me.MoveCount4BM = 0;
            Singleton<GUtility>.Me.IsTime4BM = false;
            moveToTake = blockedResults[0];
        }

        oTB = null;
        dTB = null;
        if (!CheckIsTakeBotMove())
        {
            yield break;
        }
        if (moveToTake != null)
        {
            oTB = GetTileBehaviour(moveToTake.OTile.X, moveToTake.OTile.Y);
            dTB = GetTileBehaviour(moveToTake.DTile.X, moveToTake.DTile.Y);
            if (oTB != null && dTB != null)
            {
                OnTileSelected(oTB, true);
                minWait = Singleton<GUtility>.Me.BotTypes[AI_INDEX].Timing[aiTiming].MinTimeNT;
                maxWait = Singleton<GUtility>.Me.BotTypes[AI_INDEX].Timing[aiTiming].MaxTimeNT;
                float randWiat = UnityEngine.Random.Range(minWait, maxWait);
                yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(randWiat));
                if (!CheckIsTakeBotMove())
                {
                    yield break;
                }
                OnTileSelected(dTB, true);
                // Counts non-blocking and blocking moves alike toward the next blocking move.
                Singleton<GUtility>.Me.MoveCount4BM++;
                yield return StartCoroutine(WaitTillIsMoving());
            }
        }
        oTB = null;
        dTB = null;
        if (!CheckIsTakeBotMove())
        {
            yield break;
        }
    }

    /// <summary>
    /// Flood fill from tile over neighbours holding valToMatch. 0 walks empty cells; otherwise it
    /// walks filled ones. The chain excludes tile unless it is reached from elsewhere.
    /// </summary>
    private void GetCellTarget(Tile tile, ref List<string> visited, ref List<Tile> chain, int valToMatch = 0)
    {
        targetNeighbours = new List<Tile>();
        if (valToMatch == 0)
        {
            targetNeighbours = tile.EmptyNeighbours.ToList();
        }
        else
        {
            targetNeighbours = tile.FilledAnyNeighbours.ToList();
        }

        if (targetNeighbours.Count <= 0)
        {
            return;
        }

        // foreach keeps its own enumerator over this list, so recursive calls that reassign the
        // shared targetNeighbours field do not disturb the caller's loop.
        foreach (Tile t in targetNeighbours)
        {
            if (visited.Contains(t.ToString()))
            {
                continue;
            }
            visited.Add(t.ToString());

            TileBehaviour destTB = GetTileBehaviour(t.X, t.Y);
            if (destTB != null && destTB.CurrentValue == valToMatch)
            {
                chain.Add(t);
                GetCellTarget(t, ref visited, ref chain, valToMatch);
            }
        }
    }

    /// <summary>
    /// Simulates the move by writing the origin's value into the destination's CurrentValue,
    /// evaluates it, then restores the destination. The origin keeps its value, but
    /// IdentifyMeargeResult pre-visits it, so it is not counted.
    /// </summary>
    private MoveResult IdentifyMoveResult(Tile sTile, DestiInfo dTile)
    {
        sTileB = GetTileBehaviour(sTile.X, sTile.Y);
        dTileB = GetTileBehaviour(dTile.Dest.X, dTile.Dest.Y);

        int rememberVal = dTileB.CurrentValue;
        dTileB.CurrentValue = sTileB.CurrentValue;

        MoveResult rtn = IdentifyMeargeResult(sTileB, dTileB, dTile.Steps);
        rtn.IsBlocked = dTile.IsBlocked;

        dTileB.CurrentValue = rememberVal;

        return rtn;
    }

    /// <summary>
    /// Scores a simulated placement at destTB. Three or more equal connected tiles mean a merge:
    /// PosScore gets the merge value, destTB is set to that value, and the method recurses to add
    /// any chained merge, taking the chain figures from the last step. Otherwise ChainLength is the
    /// matches plus destTB and ChainValue is that length times the value; joining two 8s gives 3
    /// and 24.
    /// </summary>
    private MoveResult IdentifyMeargeResult(TileBehaviour oriTB, TileBehaviour destTB, int steps = 0)
    {
        MoveResult mr = new MoveResult();
        mr.OTile = oriTB.Tile;
        mr.DTile = destTB.Tile;
        this.moveResultVisited = new List<string>
            {
                oriTB.Tile.ToString(), destTB.Tile.ToString()
            };

        matchedTBs = new List<TileBehaviour>();
        GetJointMatch(destTB, ref moveResultVisited, ref matchedTBs);

        mr.DENeighbours = destTB.Tile.EmptyNeighbours.ToList().Count;
        mr.DFNeighbours = destTB.Tile.FilledAnyNeighbours.ToList().Count;
        // Edge cells are those in the first or last column or row.
        mr.IsOnEadge = mr.DTile.X == 0 || mr.DTile.X == Singleton<GUtility>.Me.CurEMode.Column - 1 ||
                           mr.DTile.Y == 0 || mr.DTile.Y == Singleton<GUtility>.Me.CurEMode.Row - 1;
        mr.MoveStep = steps;
        if (matchedTBs.Count >= 3)
        {
            mr.IsMearge = true;
            int meargeScore = IdentifyMeargeScore(destTB.CurrentValue, matchedTBs.Count);
            mr.PosScore = meargeScore;

            // IdentifyMoveResult restores the destination value afterwards, so this overwrite
            // affects only the simulation.
            destTB.CurrentValue = meargeScore;
            MoveResult imr = IdentifyMeargeResult(oriTB, destTB);
            mr.PosScore += imr.PosScore;
            mr.ChainLength = imr.ChainLength;
            mr.ChainValue = imr.ChainValue;
        }
        else
        {
            mr.IsMearge = false;
            mr.ChainLength = matchedTBs.Count + 1;
            mr.ChainValue = mr.ChainLength * destTB.CurrentValue;
        }
        return mr;
    }

    /// <summary>
    /// Same arithmetic as MeargeScore plus ExtraTileSocreEffect: value × 4, then + value, + 2 ×
    /// value and + 4 × value for each further extra. Example: 8 with 5 matches gives 32 + 8 + 16 =
    /// 56. It also writes the shared combi field.
    /// </summary>
    private int IdentifyMeargeScore(int movedVal, int matchTilesCount)
    {
        combi = movedVal * 4;

        int extScor = matchTilesCount - 3;
        for (int i = 0; i < extScor; i++)
        {
            int multip = 0;
            if (i == 0)
            {
                multip = 1;
            }
            if (i == 1)
            {
                multip = 2;
            }
            if (i >= 2)
            {
                multip = 4;
            }
            combi += (movedVal * multip);
        }
        return combi;
    }

    /// <summary>
    /// Yields one frame at a time until the running move or effect clears IsMoving.
    /// </summary>
    private IEnumerator WaitTillIsMoving()
    {
        while (IsMoving)
            yield return null;
    }

    /// <summary>
    /// Returns the first tier, among all but the last, whose Score4Dif is below MyScore − OpScore;
    /// otherwise it returns the last tier. Example with Score4Dif 100, 0 and a third tier: a
    /// difference of 50 picks tier 1 and −20 picks tier 2. With no tiers it returns 0.
    /// </summary>
    private int GetAITiming()
    {
        int time = 0;
        float scoreDif = 0;
        int times = Singleton<GUtility>.Me.BotTypes[AI_INDEX].Timing.Count;
        if (times > 0)
        {
            times--;
        }

        scoreDif = MyScore - OpScore;

        time = times;
        for (int i = 0; i < times; i++)
        {
            float scor = Singleton<GUtility>.Me.BotTypes[AI_INDEX].Timing[i].Score4Dif;
            if (scoreDif > scor)
            {
                time = i;
                break;
            }
        }
        return time;
    }

    #endregion

    /// <summary>
    /// Sets every listed tile to the same value through SetValue's default second argument,
    /// skipping cells without a TileBehaviour.
    /// </summary>
    public void SetTilesValues(IEnumerable<Tile> tiles, int value)
    {
        List<Tile> tilesList = tiles.ToList();
        int len = tilesList.Count;
        for (int i = 0; i < len; i++)
        {
            TileBehaviour scopeTB = GetTileBehaviour(tilesList[i].X, tilesList[i].Y);
            if (scopeTB != null)
            {
                scopeTB.SetValue(value);
            }
        }
    }

    /// <summary>
    /// Creates an object from a type name by reflection. Type.GetType returns null for a name it
    /// cannot resolve, and Activator.CreateInstance then throws. The type needs a public
    /// parameterless constructor.
    /// </summary>
    public object GetInstance(string strFullyQualifiedName)
    {
        Type type = Type.GetType(strFullyQualifiedName);
        return Activator.CreateInstance(type);
    }

    public int GetWidth()
    {
        return this.width;
    }

    public int GetHeight()
    {
        return this.height;
    }

    /// <summary>
    /// Indexed [column, row]. It cannot be used after ClearGame until CreateBoard runs again.
    /// </summary>
    public GameObject GetGameTile(int x, int y)
    {
        return this._gameBoard[x, y];
    }
}
