/*
 * Runs one game of a number-merging board on a staggered grid. It builds a 6x6 board with two
 * corners disabled, or an 8x8 board, and fills it from a random draw, a saved game, the undo
 * snapshot or a fixed tutorial layout; numbered tiles are separate objects linked to the base
 * cells in GeneratedCells. Each change restarts the CheckForMatches coroutine through
 * CheckForMatchesNew; it flood-fills equal tiles across the six touching cells and hands a group
 * to CheckForMatchesInternal to animate and double. SetNewFormedCell then scores the new tile and
 * starts the next scan from that cell, so cascades chain until a scan finds nothing and the
 * game-over checks run. Board, prices, score and options are copied into PProgress for saving and
 * one-step undo, and busy flags such as IsChecking, IsJoiningTiles and IsDisposing keep
 * overlapping coroutines apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CellConnect2
{
	/// <summary>
	/// Awake overwrites the static Instance, and several methods here read fields through Instance
	/// rather than this, so only one of these components should be live at a time.
	/// </summary>
	public class GamePlayScriptCellConnect2 : MonoBehaviour
	{
		public static GamePlayScriptCellConnect2 Instance;
		public Sprite GamePlayCellsSprite;
		public List<Color> GamePlayCellColors;
		/// <summary>
		/// Row-major grid indexed as GeneratedCells[row][column]. Start makes it empty, the two
		/// board builders fill it, and DisposeAndDestroyCurrentCells points it at a new empty list,
		/// so Count is 0 between games.
		/// </summary>
		public List<List<GamePlayCell>> GeneratedCells;
		public GameObject GamePlayCell;
		public GameObject GamePlayCellBase;
		public GameObject AnimTextMesh;
		public delegate void Refresh ();

		/// <summary>
		/// Invoked after a random fill and after each merged tile is set. Unlike the two delegates
		/// below, Awake gives it no empty handler, so a subscriber must be attached before those
		/// calls.
		/// </summary>
		public static Refresh RefreshBoardObjects;
		public delegate void DestroyOptions ();

		public TextMesh CoinsText;
		public Button CoinsButton;
		public GameObject CoinsEarnedGameOver;
		public delegate void SetOptions();
		/// <summary>
		/// Awake subscribes DoNothing to both of these, so Invoke never runs on a null delegate.
		/// DestroyOptionsPresent is invoked before an undo and at game over to clear the current
		/// options.
		/// </summary>
		public static SetOptions SetOptionsIfPossible;
		public static DestroyOptions DestroyOptionsPresent;
		public TextMesh ModeText;
	[HideInInspector]
	public TextMesh ScoreText;
	[HideInInspector]
		public TextMesh BestScoreText;
		public Camera GamePlayCamera;

		/// <summary>
		/// Tile values by colour index. A cell's ColorIndex picks both its colour in
		/// GamePlayCellColors and its value here, e.g. index 3 is 8. A merged value above 1024 is
		/// not in the table and falls back to colour 8 in SetNewFormedCell.
		/// </summary>
		public int[] GamePlayNumbers = { 1, 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024 };
		/// <summary>
		/// Group size that triggers a merge, counting the starting tile. A scan needs
		/// NumberOfCellsToMatch - 1 other equal tiles, which is two with the default of 3.
		/// </summary>
		public int NumberOfCellsToMatch = 3;
		[HideInInspector]
		public GameObject BoardParent;
		[HideInInspector]
		public int CurrentScore;

		/// <summary>
		/// Prices of the four powers. SaveBoard and CreateTutorial put a zero price back to 50 and
		/// lift the switch price to at least 250 before storing them per mode, and
		/// GenerateRandomNumbers resets all four for a new game.
		/// </summary>
		[HideInInspector]
		public int CurrentFiveTileCost = 50;
		[HideInInspector]
		public int CurrentSwitchTileCost = 250;
		[HideInInspector]
		public int CurrentNewSetsCost = 50;
		[HideInInspector]
		public int CurrentUndoCost = 50;
		public GameObject OptionRing;
		private Color[] BGColors = {new Color(67/255f,90/255f,113/255f,1), new Color(200/255f,255/255f,200/255f,1), new Color(233/255f,166/255f,150/255f,1) };
		/// <summary>
		/// The pending option pieces. Both game-over checks fire only when slots 0, 1 and 2 all
		/// hold an object, and SaveOptions and SaveUndoOptions keep one entry per slot, empty slots
		/// included.
		/// </summary>
		public GameObject[] GeneratedOptions;
		/// <summary>
		/// Re-entry flag for CheckIfMovePossible.
		/// </summary>
		private bool ismoveChecking = false;

		/// <summary>
		/// Left, right and middle help-hand objects found by name in Awake. PlayHands and HideHands
		/// only use the middle one at index 2.
		/// </summary>
		private GameObject[] LeftrightHelpHands = new GameObject[3];
		[HideInInspector]
		public bool IsGameInIdleState = true;
		/// <summary>
		/// Reset to 4 by each grid build. SetNewFormedCell raises it to one past the colour index
		/// of a newly formed tile below 256, and caps it at 7 in Classic.
		/// </summary>
		public int maxNumberOfOption = 4;
		public SpriteRenderer btnUndo;
		public SpriteRenderer btnUndoArrow;
		public TutorialStates CurrentState;
		/// <summary>
		/// One-step undo state: the options, the board (colour indexes, -1 for empty) and the score
		/// from before the last move. UndoCurrentMove consumes them and leaves empty lists behind.
		/// </summary>
		public List<OptionProperties> UndoOptions;
		public List<List<int>> SavedBoardForUndo;
		public int ScoreForUndo;
		/// <summary>
		/// True for the length of an undo rebuild. While it is set, the grid builders restore
		/// SavedBoardForUndo and request options with isBackFromUndo.
		/// </summary>
		public bool IsUndoActive = false;
		/// <summary>
		/// Holder objects for DragAndMatchScript and OptionsManager. Each grid build destroys the
		/// old holder and creates a new one, and disposal destroys both.
		/// </summary>
		private GameObject dragScript;
		private GameObject optionsManager;
		/// <summary>
		/// Set while DisposeAndDestroyCurrentCells runs. It turns away a second disposal and holds
		/// back both game-over checks.
		/// </summary>
		private bool IsDisposing = false;
		/// <summary>
		/// Set while ClearFiveTiles runs. It turns away a second clear and holds back the move
		/// check.
		/// </summary>
		private bool isClearRunning = false;
		/// <summary>
		/// Flood-fill state for the current start cell: matching tile objects, their base cells,
		/// and visited keys made by joining row and column digits, e.g. "23" for row 2, column 3.
		/// The scan replaces these lists for every start cell.
		/// </summary>
		private List<GameObject> ObjectsToCheck;
		private List<string> IndexChecked;
		private List<GamePlayCell> BaseObjectsChecked;
		private int numberOfObjectsAround;
		/// <summary>
		/// The value the flood fill matches, parsed from the start tile's text.
		/// </summary>
		private int numberToCheck = 1;
		/// <summary>
		/// Seconds CheckForMatches waits before scanning.
		/// </summary>
		private float CheckDelay;
		/// <summary>
		/// Row and column where the next CheckForMatches scan starts. In every row, columns before
		/// scanStartColumn are skipped.
		/// </summary>
		private int scanStartRow;
		private int scanStartColumn;
		/// <summary>
		/// Set by forced restarts. When such a scan finds nothing, it runs one more unforced scan
		/// from row 0, column 0.
		/// </summary>
		private bool IsForcedCalled = false;
		/// <summary>
		/// Candidate start cells recorded instead of merged while IsSmallestCheckk is set.
		/// </summary>
		List<GridIndexNew> PossibleMatches;
		bool IsSmallestCheckk;
		/// <summary>
		/// True from the start of a merge until its new tile is set. While it is true, a scan
		/// neither starts nor begins a merge, and the game-over checks wait.
		/// </summary>
		public bool IsChecking = false;
		public bool IsJoiningTiles;
		/// <summary>
		/// Set for the duration of the scan loop. A scan that starts while it is set exits at once.
		/// </summary>
		bool IsLoopRunning = false;

		private void Awake()
		{
			Instance = this;
			// With an empty handler subscribed, DestroyOptionsPresent.Invoke and
			// SetOptionsIfPossible.Invoke never run on a null delegate, which would throw.
			DestroyOptionsPresent += new DestroyOptions(DoNothing);
			SetOptionsIfPossible += new SetOptions(DoNothing);
			// GameObject.Find only returns active objects, so the three hands must be active in
			// the scene when Awake runs. They are hidden straight after.
			LeftrightHelpHands[0] = GameObject.Find("uiTexHandLeft");
			LeftrightHelpHands[1] = GameObject.Find("uiTexHandRight");
			LeftrightHelpHands[2] = GameObject.Find("uiTexHandMiddle");
			LeftrightHelpHands[0].SetActive(false);
			LeftrightHelpHands[1].SetActive(false);
			LeftrightHelpHands[2].SetActive(false);
			CoinsText = GameObject.Find("tmCoinsGamePlay").GetComponent<TextMesh>();
			CoinsEarnedGameOver = GameObject.Find("Earned Value").gameObject;
			// Registers for the "ClearFiveTiles" notification, the same name as the ClearFiveTiles
			// coroutine below.
			SingletonAuto<NotificationCentre>.Me.AddObserver(this, "ClearFiveTiles");
		}

		void DoNothing(){}

		private void Start()
		{
			// Coins are shown with a green plus sign and the "n0" format, which groups thousands
			// for the current locale, e.g. 12500 becomes "12,500" in an English locale.
			CoinsText.text = "<color=#23B72D>+</color>"+Singleton<GUtility>.Me.PProgress.Coins.ToString("n0", Singleton<GUtility>.Me.CurrentLocale);
			GamePlayCamera = GameObject.Find("03-GamePlay Camera").GetComponent<Camera>();
			ScoreText = GameObject.Find("tmscoreGamePlay").GetComponent<TextMesh>();
			// BoardParent is the root for all cells and tiles. Its name matters because
			// CreateClassicGamePlay looks it up with GameObject.Find.
			BoardParent = new GameObject();
			BoardParent.name = "BoardParent";
			BestScoreText = GameObject.Find("tmbestscoreGamePlay").GetComponent<TextMesh>();
			// An empty grid means the Count-based loops see zero rows before the first board is
			// built.
			GeneratedCells = new List<List<GamePlayCell>>();
		}

		/// <summary>
		/// Starts a game in the current mode. It resets the once-per-game effect flags, sets up the
		/// camera and board for Classic or Extreme, and points the mode-switch buttons at the other
		/// mode. It also dims the undo button until SaveBoardForUndo brightens it.
		/// </summary>
		public void CreateNewGrid()
		{
			IsPowerHelpPopUpInMiddleCalled = false;
			HandDisplayed = false;
			BestScoreAnimated = false;
			GameObject.Find("BGCam").GetComponent<Camera>().backgroundColor = BGColors[0];
			switch(Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode)
			{
			// None falls through to the Classic setup.
			case GamePlayModes.None:
			case GamePlayModes.Classic:
				GamePlayCamera.orthographicSize = 8.2f;
				GamePlayCamera.transform.position = new Vector3(0, -0.5f, -9);
				CreateClassicGamePlay();
				BestScoreText.text = Singleton<GUtilityForCellConnect2>.Me.PProgress.BestScoreClassic.ToString();
				// Each mode points the three mode-switch labels at the other mode and then
				// refreshes them.
				UIButtonsScript.Instance.SettingSwitchMode.key = "stExtreme";
				UIButtonsScript.Instance.GameOverSwitchMode.key = "stExtreme";
				UIButtonsScript.Instance.GameplaySwitchMode.key = "extreme";
				UIButtonsScript.Instance.SettingSwitchMode.Refresh();
				UIButtonsScript.Instance.GameOverSwitchMode.Refresh();
				UIButtonsScript.Instance.GameplaySwitchMode.Refresh();
				break;
			case GamePlayModes.Extreme:
				GamePlayCamera.orthographicSize = 10.3f;
				GamePlayCamera.transform.position = new Vector3(1.37f, -1.71f, -9);
				CreateExtremeGamePlay();
				BestScoreText.text = Singleton<GUtilityForCellConnect2>.Me.PProgress.BestScoreExtreme.ToString();
				UIButtonsScript.Instance.SettingSwitchMode.key = "stClassic";
				UIButtonsScript.Instance.GameOverSwitchMode.key = "stClassic";
				UIButtonsScript.Instance.GameplaySwitchMode.key = "classic";
				UIButtonsScript.Instance.SettingSwitchMode.Refresh();
				UIButtonsScript.Instance.GameOverSwitchMode.Refresh();
				UIButtonsScript.Instance.GameplaySwitchMode.Refresh();
				break;
			}
			// Label of the clear power: -5 in Classic and -10 otherwise, the same counts that
			// ClearFiveTiles removes.
			GameObject.Find("MinusFiveText").GetComponent<exSpriteFont>().text = "-"+(Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic ? 5 : 10).ToString();
			// The board builders have already run by this point. A restored board sets
			// CurrentScore in CreateSavedBoard, and GenerateRandomNumbers zeroes it before its
			// first yield, so the text shows the right starting value.
			ScoreText.text = CurrentScore.ToString();
			Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayState = GameStates.GamePlay;
			// Half alpha marks undo as unavailable; SaveBoardForUndo raises it to full.
			bTween.instance.AlphaTo(btnUndo, 0.5f, 0.1f, bTween.eLoopType.None, Ease.Linear, true);
			bTween.instance.AlphaTo(btnUndoArrow, 0.5f, 0.1f, bTween.eLoopType.None, Ease.Linear, true);
		}

		/// <summary>
		/// Stores the current game for the active mode: the board as colour indexes with -1 for
		/// empty cells, the four power prices and the score. It then calls SavePProgres.
		/// CreateSavedBoard reads the same board encoding back.
		/// </summary>
		public void SaveBoard()
		{
			List<List<int>> tempSaveBoard = new List<List<int>>();
			for (int i = 0; i < GeneratedCells.Count; i++)
			{
				tempSaveBoard.Add(new List<int>());
				for (int j = 0; j < GeneratedCells[i].Count; j++)
				{
					// Occupancy is judged by LinkedObject, not by IsLinked or ColorIndex. A cell
					// whose tile was removed therefore saves as -1 even when its ColorIndex is
					// stale, and disabled cells always save as -1.
					if(GeneratedCells[i][j].LinkedObject != null)
					{
						tempSaveBoard[i].Add(GeneratedCells[i][j].ColorIndex);
					}
					else
					{
						tempSaveBoard[i].Add(-1);
					}
				}
			}

			// A zero price is put back to 50, and the switch price is floored at 250: 0 or 100
			// become 250, while 500 is kept.
			if(CurrentFiveTileCost == 0)
			{
				CurrentFiveTileCost = 50;
			}
			if(CurrentNewSetsCost == 0)
			{
				CurrentNewSetsCost = 50;
			}
			if(CurrentUndoCost == 0)
			{
				CurrentUndoCost = 50;
			}
			if(CurrentSwitchTileCost <= 250)
			{
				CurrentSwitchTileCost = 250;
			}

			if(Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic)
			{
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentFiveTileCostClassic = CurrentFiveTileCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentSwitchTileClassic = CurrentSwitchTileCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentOptionCostClassic = CurrentNewSetsCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentUndoCostClassic = CurrentUndoCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedClassicScore = CurrentScore;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedBoardClassic = tempSaveBoard;
			}
			else
			{
				// Extreme stores the clear-tiles price under its own field name, but the value is
				// the same CurrentFiveTileCost.
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentTenTileCostExtreme = CurrentFiveTileCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentSwitchTileExtreme = CurrentSwitchTileCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentOptionCostExtreme = CurrentNewSetsCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentUndoCostExtreme = CurrentUndoCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedExtremeScore = CurrentScore;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedBoardExtreme = tempSaveBoard;
			}
			Singleton<GUtilityForCellConnect2>.Me.SavePProgres();
		}

		/// <summary>
		/// Records the board and score before a move and brightens the undo button. Only one step
		/// is kept, so a new call replaces the previous snapshot.
		/// </summary>
		public void SaveBoardForUndo()
		{
			bTween.instance.AlphaTo(btnUndo, 1f, 0.1f, bTween.eLoopType.None, Ease.Linear, true);
			bTween.instance.AlphaTo(btnUndoArrow, 1f, 0.1f, bTween.eLoopType.None, Ease.Linear, true);

			List<List<int>> tempSaveBoard = new List<List<int>>();
			for (int i = 0; i < GeneratedCells.Count; i++)
			{
				tempSaveBoard.Add(new List<int>());
				for (int j = 0; j < GeneratedCells[i].Count; j++)
				{
					if(GeneratedCells[i][j].LinkedObject != null)
					{
						tempSaveBoard[i].Add(GeneratedCells[i][j].ColorIndex);
					}
					else
					{
						tempSaveBoard[i].Add(-1);
					}
				}
			}
			SavedBoardForUndo = tempSaveBoard;
			ScoreForUndo = CurrentScore;
		}

		/// <summary>
		/// Snapshots the option pieces for undo. One entry is added per GeneratedOptions slot, even
		/// for an empty slot, so entry j always describes slot j. Each position of a piece stores
		/// its tile colour index and local position, or -1 and (-1,-1,-1) when that position holds
		/// nothing.
		/// </summary>
		public void SaveUndoOptions()
		{
			UndoOptions = new List<OptionProperties>();
			for (int j = 0; j < GeneratedOptions.Length; j++)
			{
				UndoOptions.Add(new OptionProperties());
				UndoOptions[j].ColorIndexesAtPosition = new List<int>();
				UndoOptions[j].ColorObjectsPositions = new List<Vector3>();

				if(GeneratedOptions[j] == null)
				{
					continue;
				}
				for (int i = 0; i < GeneratedOptions[j].GetComponent<OptionScript>().ObjectsAtPositions.Length; i++)
				{
					// NumberOfCells and IndexOfPosition are the same for every position but are
					// set inside the loop, so a piece with no positions keeps their defaults.
					UndoOptions[j].NumberOfCells = GeneratedOptions[j].GetComponent<OptionScript>().NumberOfCellsIncluded;
					UndoOptions[j].IndexOfPosition = GeneratedOptions[j].GetComponent<OptionScript>().IndexOfPosition;

					if(GeneratedOptions[j].GetComponent<OptionScript>().ObjectsAtPositions[i] != null)
					{
						UndoOptions[j].ColorIndexesAtPosition.Add(GeneratedOptions[j].GetComponent<OptionScript>().ObjectsAtPositions[i].GetComponent<OptionCell>().ColorIndex);
						UndoOptions[j].ColorObjectsPositions.Add(GeneratedOptions[j].GetComponent<OptionScript>().ObjectsAtPositions[i].transform.localPosition);
					}
					else
					{
						UndoOptions[j].ColorObjectsPositions.Add(new Vector3(-1, -1, -1));
						UndoOptions[j].ColorIndexesAtPosition.Add(-1);
					}
				}
			}
		}
		
		/// <summary>
		/// Same snapshot as SaveUndoOptions, written into the stored option list of the active mode
		/// and then saved with SavePProgres, so a restored game can get back the pieces it had.
		/// </summary>
		public void SaveOptions()
		{
			if(Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic)
			{
				Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForClassic = new List<OptionProperties>();
				for (int j = 0; j < GeneratedOptions.Length; j++)
				{
					Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForClassic.Add(new OptionProperties());
					Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForClassic[j].ColorIndexesAtPosition = new List<int>();
					Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForClassic[j].ColorObjectsPositions = new List<Vector3>();

					if(GeneratedOptions[j] == null)
					{
						continue;
					}
					for (int i = 0; i < GeneratedOptions[j].GetComponent<OptionScript>().ObjectsAtPositions.Length; i++)
					{
						Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForClassic[j].NumberOfCells = GeneratedOptions[j].GetComponent<OptionScript>().NumberOfCellsIncluded;
						Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForClassic[j].IndexOfPosition = GeneratedOptions[j].GetComponent<OptionScript>().IndexOfPosition;

						if(GeneratedOptions[j].GetComponent<OptionScript>().ObjectsAtPositions[i] != null)
						{
							Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForClassic[j].ColorIndexesAtPosition.Add(GeneratedOptions[j].GetComponent<OptionScript>().ObjectsAtPositions[i].GetComponent<OptionCell>().ColorIndex);
							Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForClassic[j].ColorObjectsPositions.Add(GeneratedOptions[j].GetComponent<OptionScript>().ObjectsAtPositions[i].transform.localPosition);
						}
						else
						{
							Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForClassic[j].ColorObjectsPositions.Add(new Vector3(-1, -1, -1));
							Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForClassic[j].ColorIndexesAtPosition.Add(-1);
						}
					}
				}
			}
			else
			{
				Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForExtreme = new List<OptionProperties>();
				for (int j = 0; j < GeneratedOptions.Length; j++)
				{
					Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForExtreme.Add(new OptionProperties());
					Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForExtreme[j].ColorIndexesAtPosition = new List<int>();
					Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForExtreme[j].ColorObjectsPositions = new List<Vector3>();

					if(GeneratedOptions[j] == null)
					{
						continue;
					}
					for (int i = 0; i < GeneratedOptions[j].GetComponent<OptionScript>().ObjectsAtPositions.Length; i++)
					{
						Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForExtreme[j].NumberOfCells = GeneratedOptions[j].GetComponent<OptionScript>().NumberOfCellsIncluded;
						Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForExtreme[j].IndexOfPosition = GeneratedOptions[j].GetComponent<OptionScript>().IndexOfPosition;

						if(GeneratedOptions[j].GetComponent<OptionScript>().ObjectsAtPositions[i] != null)
						{
							Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForExtreme[j].ColorIndexesAtPosition.Add(GeneratedOptions[j].GetComponent<OptionScript>().ObjectsAtPositions[i].GetComponent<OptionCell>().ColorIndex);
							Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForExtreme[j].ColorObjectsPositions.Add(GeneratedOptions[j].GetComponent<OptionScript>().ObjectsAtPositions[i].transform.localPosition);
						}
						else
						{
							Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForExtreme[j].ColorObjectsPositions.Add(new Vector3(-1, -1, -1));
							Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForExtreme[j].ColorIndexesAtPosition.Add(-1);
						}
					}
				}
			}
			Singleton<GUtilityForCellConnect2>.Me.SavePProgres();
		}

		/// <summary>
		/// Builds the 6x6 Classic board and fills it. It then recreates the drag and options
		/// helpers, requests options and schedules the first scan one second later.
		/// </summary>
		private void CreateClassicGamePlay()
		{
			GameOver.isShowed = false;
			Singleton<GUtility>.Me.gameMode = GameModes.CellConnect2;
			Singleton<BGSound>.Me.AudioPlayBG(4);
			Singleton<GUtility>.Me.OnStartGame(GameModes.CellConnect2);
			GeneratedCells = new List<List<GamePlayCell>>();
			// i is the row and j the column throughout this class.
			for (int i = 0; i < 6; i++)
			{
				GeneratedCells.Add(new List<GamePlayCell>());
				for (int j = 0; j < 6; j++)
				{
					GameObject tempCell = GameObject.Instantiate(GamePlayCellBase);
					// Odd columns sit 0.77 higher, half the 1.55 row pitch, which staggers the
					// grid so an inner cell touches six others; the neighbour tests in
					// CheckForMatches follow this layout. Example: cell (0,0) lands at (-3.35,
					// 3.85) and cell (0,1) at (-2.0, 4.62).
					int RowMod = 1;
					if(j % 2 == 0)
					{
						RowMod = 0;
					}
					else
					{
						RowMod = 1;
					}
					tempCell.transform.position = new Vector3(-3.35f + j * 1.35f, 3.85f -(i * 1.55f) + RowMod * 0.77f, 1f);
					// The name joins row and column digits, e.g. Cell_23 for row 2, column 3.
					tempCell.name = "Cell_" + i.ToString() + j.ToString();
					
					tempCell.GetComponent<GamePlayCell>().SetDefaults();
					tempCell.GetComponent<GamePlayCell>().RowNumber = i;
					tempCell.GetComponent<GamePlayCell>().ColumnNumber = j;
					tempCell.GetComponent<GamePlayCell>().MyChildHover = tempCell.transform.GetChild(0).gameObject;
					tempCell.GetComponent<GamePlayCell>().MyChildHover.SetActive(false);
					tempCell.transform.parent = GameObject.Find("BoardParent").transform;
					// Cells start at zero scale and grow to 1.05 over a random 0.3 to 0.6 s with
					// an overshoot ease. ignoretimescale keeps the tween running even when
					// Time.timeScale is 0.
					tempCell.transform.localScale = Vector3.zero;
					iTween.ScaleTo(tempCell, iTween.Hash("scale", new Vector3(1.05f, 1.05f, 1f), "time", UnityEngine.Random.Range(0.3f, 0.6f), "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBack));
					GeneratedCells[i].Add(tempCell.GetComponent<GamePlayCell>());
					
					// The bottom-left and top-right corners are taken out of play: no collider for
					// input, no sprite, and IsDisabled makes the random fill, the scans and the
					// free-space checks skip them.
					if(i == 5 && j == 0)
					{
						Destroy(GeneratedCells[i][j].GetComponent<CircleCollider2D>());
						GeneratedCells[i][j].GetComponent<SpriteRenderer>().enabled = false;
						GeneratedCells[i][j].IsDisabled = true;
					}
					if(i == 0 && j == 5)
					{
						Destroy(GeneratedCells[i][j].GetComponent<CircleCollider2D>());
						GeneratedCells[i][j].GetComponent<SpriteRenderer>().enabled = false;
						GeneratedCells[i][j].IsDisabled = true;
					}
				}
			}
			maxNumberOfOption = 4;
			
			// Board source in order of priority: tutorial layout, undo snapshot, saved game for
			// this mode, or a fresh random board of 7 to 10 tiles. The upper bound of Random.Range
			// for ints is exclusive.
			if(!Singleton<GUtilityForCellConnect2>.Me.PProgress.IsTutorial)
			{
				if(!IsUndoActive)
				{
					if(Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedBoardClassic.Count <= 0)
					{
						StartCoroutine(GenerateRandomNumbers(UnityEngine.Random.Range(7,11)));
					}
					else
					{
						CreateSavedBoard(Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedBoardClassic);
					}
				}
				else
				{
					CreateSavedBoard(SavedBoardForUndo);
				}
			}
			else
			{
				CreateTutorial();
			}

			// Any previous helper object is destroyed before a new one is made, so this class
			// keeps one DragAndMatchScript holder and one OptionsManager holder.
			if(dragScript != null)
			{
				Destroy(dragScript);
			}
			dragScript = new GameObject();
			dragScript.name = "Drag And Match Objects Script";
			dragScript.AddComponent<DragAndMatchScript>();

			if(optionsManager != null)
			{
				Destroy(optionsManager);
			}
			optionsManager = new GameObject();
			optionsManager.name = "Options Manager";
			optionsManager.AddComponent<OptionsManager>();


			if(!Singleton<GUtilityForCellConnect2>.Me.PProgress.IsTutorial)
			{
				Singleton<GUtility>.Me.ShowBannerGame();
				if(!IsUndoActive)
				{
					OptionsManager.Instance.GenerateOptionSets(isBackFromUndo: false);
				}
				else
				{
					OptionsManager.Instance.GenerateOptionSets(isBackFromUndo: true);
				}
			}
			else
			{
				PluginManager.HideBanner();
				OptionsManager.Instance.GenerateOptionSets(IsTutorialOption: true);
			}
			// The first scan waits one second, while GenerateRandomNumbers places its tiles after
			// 0.7 s. The scan therefore sees the filled board and merges any groups the random
			// fill made.
			CheckForMatchesNew(1f);
			Singleton<GUtility>.Me.ShowInterstitialOnStartGamePlay();
		}

		/// <summary>
		/// Extreme version of the builder: an 8x8 board with the same staggered layout and no
		/// disabled cells, and 20 to 22 random tiles for a new game. It makes no banner or
		/// interstitial calls.
		/// </summary>
		private void CreateExtremeGamePlay()
		{
			GeneratedCells = new List<List<GamePlayCell>>();
			for (int i = 0; i < 8; i++)
			{
				GeneratedCells.Add(new List<GamePlayCell>());
				for (int j = 0; j < 8; j++)
				{
					GameObject tempCell = GameObject.Instantiate(GamePlayCellBase);
					int RowMod = 1;
					if(j % 2 == 0)
					{
						RowMod = 0;
					}
					else
					{
						RowMod = 1;
					}
					tempCell.transform.position = new Vector3(-3.35f + j * 1.35f, 3.85f -(i * 1.55f) + RowMod * 0.77f, 1f);
					tempCell.name = "Cell_" + i.ToString() + j.ToString();
					
					tempCell.GetComponent<GamePlayCell>().SetDefaults();
					tempCell.GetComponent<GamePlayCell>().RowNumber = i;
					tempCell.GetComponent<GamePlayCell>().ColumnNumber = j;
					tempCell.GetComponent<GamePlayCell>().MyChildHover = tempCell.transform.GetChild(0).gameObject;
					tempCell.GetComponent<GamePlayCell>().MyChildHover.SetActive(false);
					tempCell.transform.parent = BoardParent.transform;
					tempCell.transform.localScale = Vector3.zero;
					iTween.ScaleTo(tempCell, iTween.Hash("scale", new Vector3(1.05f, 1.05f, 1f), "time", UnityEngine.Random.Range(0.3f, 0.6f), "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBack));
					GeneratedCells[i].Add(tempCell.GetComponent<GamePlayCell>());
				}
			}
			maxNumberOfOption = 4;
			
			if(!Singleton<GUtilityForCellConnect2>.Me.PProgress.IsTutorial)
			{
				
				if(!IsUndoActive)
				{
					
					if(Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedBoardExtreme.Count <= 0)
					{
						StartCoroutine(GenerateRandomNumbers(UnityEngine.Random.Range(20,23)));
					}
					else
					{
						CreateSavedBoard(Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedBoardExtreme);
					}
				}
				else
				{
					CreateSavedBoard(SavedBoardForUndo);
				}
			}
			else
			{
				CreateTutorial();
			}

			if(dragScript != null)
			{
				Destroy(dragScript);
			}
			dragScript = new GameObject();
			dragScript.name = "Drag And Match Objects Script";
			dragScript.AddComponent<DragAndMatchScript>();

			if(optionsManager != null)
			{
				Destroy(optionsManager);
			}
			optionsManager = new GameObject();
			optionsManager.name = "Options Manager";
			optionsManager.AddComponent<OptionsManager>();


			if(!Singleton<GUtilityForCellConnect2>.Me.PProgress.IsTutorial)
			{
				if(!IsUndoActive)
				{
					OptionsManager.Instance.GenerateOptionSets(isBackFromUndo: false);
				}
				else
				{
					OptionsManager.Instance.GenerateOptionSets(isBackFromUndo: true);
				}
			}
			else
			{
				OptionsManager.Instance.GenerateOptionSets(IsTutorialOption: true);
			}
			CheckForMatchesNew(1f);
		}

		/// <summary>
		/// Sets up the fixed tutorial board. It first normalises the power prices as SaveBoard does
		/// and stores them and the score for the current mode, without calling SavePProgres. It
		/// then places five tiles in the top-left 6x6 area, which exists in both board sizes.
		/// </summary>
		private void CreateTutorial()
		{
			if(CurrentFiveTileCost == 0)
			{
				CurrentFiveTileCost = 50;
			}
			if(CurrentNewSetsCost == 0)
			{
				CurrentNewSetsCost = 50;
			}
			if(CurrentUndoCost == 0)
			{
				CurrentUndoCost = 50;
			}
			if(CurrentSwitchTileCost <= 250)
			{
				CurrentSwitchTileCost = 250;
			}
			if(Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic)
			{
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentFiveTileCostClassic = CurrentFiveTileCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentSwitchTileClassic = CurrentSwitchTileCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentOptionCostClassic = CurrentNewSetsCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentUndoCostClassic = CurrentUndoCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedClassicScore = CurrentScore;
			}
			else
			{
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentTenTileCostExtreme = CurrentFiveTileCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentSwitchTileExtreme = CurrentSwitchTileCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentOptionCostExtreme = CurrentNewSetsCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentUndoCostExtreme = CurrentUndoCost;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedExtremeScore = CurrentScore;
			}

			// Layout by colour index: row 1 holds values 4, 1 and 4 at columns 2, 4 and 5; row 2
			// holds 2 at column 2; and row 3 holds 1 at column 3. A -1 leaves the cell empty.
			List<List<int>> tempSaveBoard = new List<List<int>>();
			for (int i = 0; i < 6; i++)
			{
				tempSaveBoard.Add(new List<int>());
				for (int j = 0; j < 6; j++)
				{
					if(i == 1 && j == 5)
					{
						tempSaveBoard[i].Add(2);
					}
					else if(i == 1 && j == 4)
					{
						tempSaveBoard[i].Add(0);
					}
					else if(i == 3 && j == 3)
					{
						tempSaveBoard[i].Add(0);
					}
					else if(i == 2 && j == 2)
					{
						tempSaveBoard[i].Add(1);
					}
					else if(i == 1 && j == 2)
					{
						tempSaveBoard[i].Add(2);
					}
					else
					{
						tempSaveBoard[i].Add(-1);
					}
				}
			}
			for (int i = 0; i < 6; i++)
			{
				for (int j = 0; j < 6; j++)
				{
					if(tempSaveBoard[i][j] != -1)
					{
						// Each tile is a separate object placed 0.5 in front of its base cell. The
						// cell keeps the link, the colour index and IsLinked, and the tile text
						// carries the value that the scans parse back.
						GameObject tempCell = GameObject.Instantiate(GamePlayCell);
						tempCell.transform.position = GeneratedCells[i][j].transform.position + new Vector3(0f, 0f, -0.5f);
						tempCell.GetComponent<SpriteRenderer>().color = GamePlayCellColors[tempSaveBoard[i][j]];
						tempCell.GetComponent<SpriteRenderer>().sortingOrder = 11;
						tempCell.transform.GetChild(0).GetComponent<exSpriteFont>().text = GamePlayNumbers[tempSaveBoard[i][j]].ToString();
						tempCell.transform.parent = BoardParent.transform;
						// The grandchild renderer under the text is tinted with the tile colour
						// too.
						tempCell.transform.GetChild(0).GetChild(0).GetComponent<Renderer>().material.color = GamePlayCellColors[tempSaveBoard[i][j]];

						GeneratedCells[i][j].IsLinked = true;
						GeneratedCells[i][j].ColorIndex = tempSaveBoard[i][j];
						GeneratedCells[i][j].LinkedObject = tempCell;
						tempCell.transform.localScale = Vector3.zero;
						iTween.ScaleTo(tempCell, iTween.Hash("scale", new Vector3(1.05f, 1.05f, 1f), "time", UnityEngine.Random.Range(0.3f, 0.6f), "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBack));
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds tiles from a saved board of colour indexes, with -1 for empty. savedBoard must
		/// have at least as many rows and columns as GeneratedCells, because every grid cell is
		/// looked up. Prices and score are then loaded from PProgress for the mode, and a move
		/// check runs.
		/// </summary>
		private void CreateSavedBoard(List<List<int>> savedBoard)
		{
			for (int i = 0; i < GeneratedCells.Count; i++)
			{
				for (int j = 0; j < GeneratedCells[i].Count; j++)
				{
					if(savedBoard[i][j] != -1)
					{
						GameObject tempCell = GameObject.Instantiate(GamePlayCell);
						tempCell.transform.position = GeneratedCells[i][j].transform.position + new Vector3(0f, 0f, -0.5f);
						tempCell.GetComponent<SpriteRenderer>().color = GamePlayCellColors[savedBoard[i][j]];
						tempCell.GetComponent<SpriteRenderer>().sortingOrder = 11;
						tempCell.transform.GetChild(0).GetComponent<exSpriteFont>().text = GamePlayNumbers[savedBoard[i][j]].ToString();
						tempCell.transform.parent = BoardParent.transform;
						tempCell.transform.GetChild(0).GetChild(0).GetComponent<Renderer>().material.color = GamePlayCellColors[savedBoard[i][j]];

						GeneratedCells[i][j].IsLinked = true;
						GeneratedCells[i][j].ColorIndex = savedBoard[i][j];
						GeneratedCells[i][j].LinkedObject = tempCell;
						tempCell.transform.localScale = Vector3.zero;
						iTween.ScaleTo(tempCell, iTween.Hash("scale", new Vector3(1.05f, 1.05f, 1f), "time", UnityEngine.Random.Range(0.3f, 0.6f), "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBack));
					}
				}
			}

			// During an undo, PProgress holds the score that UndoCurrentMove just wrote, so
			// CurrentScore returns to ScoreForUndo.
			if(Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic)
			{
				CurrentFiveTileCost = Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentFiveTileCostClassic;
				CurrentSwitchTileCost = Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentSwitchTileClassic;
				CurrentNewSetsCost = Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentOptionCostClassic;
				CurrentUndoCost = Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentUndoCostClassic;
				CurrentScore = Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedClassicScore;
			}
			else
			{
				CurrentFiveTileCost = Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentTenTileCostExtreme;
				CurrentSwitchTileCost = Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentSwitchTileExtreme;
				CurrentNewSetsCost = Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentOptionCostExtreme;
				CurrentUndoCost = Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentUndoCostExtreme;
				CurrentScore = Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedExtremeScore;
			}
			
			CheckIfMovePossible();
		}

		/// <summary>
		/// Declares game over when no pending piece fits. The smallest option size, capped at 3, is
		/// compared with the largest group of free touching cells from
		/// CheckMinimumNumberOfOptionToPlace. Example: pieces of 2, 3 and 3 cells with only
		/// isolated free cells (largest group 1) end the game, while a single free pair (2) does
		/// not.
		/// </summary>
		public void CheckIfMovePossible()
		{
			// A call that arrives while a check is running clears the flag and returns without
			// checking.
			if(ismoveChecking)
			{
				ismoveChecking = false;
				return;
			}
			ismoveChecking = true;
			// Starting at 3 means a set of pieces that are all larger than three cells still
			// counts as size 3.
			int smallestOptionSize = 3;
			for (int i = 0; i < GeneratedOptions.Length; i++)
			{
				if(GeneratedOptions[i] != null)
				{
					if(smallestOptionSize > GeneratedOptions[i].GetComponent<OptionScript>().NumberOfCellsIncluded)
					{
						smallestOptionSize = GeneratedOptions[i].GetComponent<OptionScript>().NumberOfCellsIncluded;
					}
				}
			}
			// CheckMinimumNumberOfOptionToPlace is evaluated first, so its power-button updates
			// happen on every call even when a later condition fails. The remaining conditions
			// require all three option slots to be filled and no disposal, clear, merge, scan or
			// game-over popup to be in progress.
			if(smallestOptionSize > CheckMinimumNumberOfOptionToPlace() && !IsDisposing && GeneratedOptions.Length > 0 && GeneratedOptions[0] != null && GeneratedOptions[1] != null && GeneratedOptions[2] != null && !isClearRunning && PopUpScript.Instance.popUpType != PopUpKind.GameOverPopUp && !IsJoiningTiles && !IsChecking)
			{
				Singleton<SFX>.Me.AudioPlaySFX(SFXType.LockBlockGameOver);
				PopUpScript.Instance.TextToReplace = new string[]{"X", "Y"};
				PopUpScript.Instance.TextToInsert = new string[]{Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic ? "5" : "10",Instance.CurrentFiveTileCost.ToString("n0", Singleton<GUtility>.Me.CurrentLocale)};
				PopUpScript.Instance.DisplayPopUp(PopUpKind.GameOverPopUp, "gameOver", "msgGameOver", 0f, Instance.CurrentFiveTileCost.ToString());
			}
			ismoveChecking = false;
		}

		/// <summary>
		/// After wait seconds, shows the first tutorial help message, but only if the tutorial is
		/// still in its first state by then.
		/// </summary>
		public IEnumerator StartTutorial(float wait)
		{
			yield return new WaitForSeconds(wait);
			if(CurrentState == TutorialStates.First)
			{
				PopUpScript.Instance.TextToReplace = new string[]{};
				PopUpScript.Instance.TextToInsert = new string[]{};
				PopUpScript.Instance.DisplayPopUp(string.Empty, "helpMsg01", 10f ,"0");
			}
		}
		/// <summary>
		/// Starts a fresh random game of up to count tiles.
		/// </summary>
		private IEnumerator GenerateRandomNumbers(int count)
		{
			// The price and score resets happen before the first yield, so they are already done
			// when StartCoroutine returns to the caller.
			CurrentFiveTileCost = 50;
			CurrentNewSetsCost = 50;
			CurrentSwitchTileCost = 250;
			CurrentUndoCost = 50;
			if(Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic)
			{
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentFiveTileCostClassic = 50;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentSwitchTileClassic = 250;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentUndoCostClassic = 50;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentOptionCostClassic = 50;
				
			}
			else
			{
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentTenTileCostExtreme = 50;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentSwitchTileExtreme = 250;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentOptionCostExtreme = 50;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.CurrentUndoCostExtreme = 50;
			}
			CurrentScore = 0;
			yield return new WaitForSeconds(0.7f);
			int generatedNumbersCount = 0;
			// The pass starts at a random row from 0 to 2 and, in each row, at a random column
			// from 0 to 2. It places a tile on a free, enabled cell with a one-in-two chance. Once
			// count is reached, every later row breaks at once; if the pass runs out first, fewer
			// tiles are placed.
			for (int i = UnityEngine.Random.Range(0, 3); i < GeneratedCells.Count; i++)
			{
				for (int j = UnityEngine.Random.Range(0, 3); j < GeneratedCells[i].Count; j++)
				{
					if(generatedNumbersCount >= count)
					{
						break;
					}
					int r = UnityEngine.Random.Range(0,2);
					if (r == 1 && !GeneratedCells[i][j].IsLinked && !GeneratedCells[i][j].IsDisabled)
					{
						
						GameObject tempCell = GameObject.Instantiate(GamePlayCell);
						tempCell.transform.position = GeneratedCells[i][j].transform.position + new Vector3(0f, 0f, -0.5f);
						// Classic draws colour indexes 0 to 3 (values 1, 2, 4, 8); other modes
						// draw 1 to 3 (values 2, 4, 8).
						int colorIndex = UnityEngine.Random.Range(Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic ? 0 : 1,4);
						tempCell.GetComponent<SpriteRenderer>().color = GamePlayCellColors[colorIndex];
						tempCell.GetComponent<SpriteRenderer>().sortingOrder = 11;
						tempCell.transform.GetChild(0).GetComponent<exSpriteFont>().text = GamePlayNumbers[colorIndex].ToString();
						tempCell.transform.parent = BoardParent.transform;
						tempCell.transform.GetChild(0).GetChild(0).GetComponent<Renderer>().material.color = GamePlayCellColors[colorIndex];

						generatedNumbersCount++;
						GeneratedCells[i][j].IsLinked = true;
						GeneratedCells[i][j].ColorIndex = colorIndex;
						GeneratedCells[i][j].LinkedObject = tempCell;
						tempCell.transform.localScale = Vector3.zero;
						Singleton<SFX>.Me.AudioPlaySFX(SFXType.LockBlockCreateBoard);
						iTween.ScaleTo(tempCell, iTween.Hash("scale", new Vector3(1.05f, 1.05f, 1f), "time", UnityEngine.Random.Range(0.3f, 0.6f), "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBack));
					}
				}
			}
			RefreshBoardObjects.Invoke();
			// Invoke calls CheckIfMovePossible by name one second after the fill.
			Invoke("CheckIfMovePossible",1f);
		}
		/// <summary>
		/// Removes the current board. Without IsGameEnd, every cell and tile is destroyed in one
		/// frame, because that path never yields. With IsGameEnd, each cell and tile shrinks away
		/// with a short random pause between cells, and InvokeDestroying destroys them later. Both
		/// paths then reset the background and helpers and leave GeneratedCells as a new empty
		/// list.
		/// </summary>
		public IEnumerator DisposeAndDestroyCurrentCells(bool IsGameEnd = false)
		{
			// A second call during a running disposal ends at once.
			if(IsDisposing)
			{
				yield break;
			}
			IsDisposing = true;
			if(GeneratedCells.Count > 0)
			{
				
				for (int i = 0; i < GeneratedCells.Count; i++)
				{
					for (int j = 0; j < GeneratedCells[i].Count; j++)
					{
						if (GeneratedCells[i][j].LinkedObject!= null)
						{
							if(IsGameEnd)
							{
								// Sorting orders grow with the column, so shrinking objects
								// overlap in a fixed order, and tiles (25+j) stay above their
								// cells (23+j).
								GeneratedCells[i][j].LinkedObject.GetComponent<SpriteRenderer>().sortingOrder = 25 + j;
								GeneratedCells[i][j].LinkedObject.transform.GetChild(0).GetComponent<Renderer>().sortingOrder = 26 + j;
								iTween.ScaleTo(GeneratedCells[i][j].LinkedObject, iTween.Hash("scale", Vector3.zero, "time", 0.8f));
							}
							else
							{
								Destroy(GeneratedCells[i][j].LinkedObject);
							}
						}
						if(IsGameEnd)
						{
							GeneratedCells[i][j].GetComponent<SpriteRenderer>().sortingOrder = 23 + j;
							iTween.ScaleTo(GeneratedCells[i][j].gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.8f));
							Singleton<SFX>.Me.AudioPlaySFX(SFXType.LockBlockExit);
							// The wait spreads the exits over several frames, and IsDisposing
							// stays true for the whole walk.
							yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.03f));
						}
						else
						{
							Destroy(GeneratedCells[i][j].gameObject);
						}
					}
				}

				// Tile objects tagged NumberTile are destroyed wherever they are, including any
				// that no cell links to.
				GameObject[] RemainingCells = GameObject.FindGameObjectsWithTag("NumberTile");
				if(RemainingCells != null && RemainingCells.Length > 0)
				{
					foreach(var toDestroy in RemainingCells)
					{
						Destroy(toDestroy);
					}
				}

				GameObject.Find("BGCam").GetComponent<Camera>().backgroundColor = BGColors[0];
				if(dragScript)
				{
					Destroy(dragScript);
				}
				if(optionsManager != null)
				{
					Destroy(optionsManager);
				}

				if(IsGameEnd)
				{
					// InvokeDestroying receives the current list object. GeneratedCells is then
					// pointed at a new list, so the old cells stay reachable for their delayed
					// destruction.
					StartCoroutine(InvokeDestroying(GeneratedCells));
				}
				GeneratedCells = new List<List<GamePlayCell>>();
			}
			IsDisposing = false;

		}

		/// <summary>
		/// Destroys the cells and tiles of a finished board 0.6 s after their shrink tweens
		/// started.
		/// </summary>
		private IEnumerator InvokeDestroying(List<List<GamePlayCell>> OldCells)
		{
			yield return new WaitForSeconds(0.6f);
			for (int i = 0; i < OldCells.Count; i++)
			{
				for (int j = 0; j < OldCells[i].Count; j++)
				{
					if(OldCells[i][j].LinkedObject != null)
					{
						Destroy(OldCells[i][j].LinkedObject);
					}
					Destroy(OldCells[i][j].gameObject);
				}
			}
		}

		/// <summary>
		/// Sorts tiles in place by ascending value, parsed from each tile's text, and returns the
		/// same list. Every entry must still have a tile. Each pair is compared and swapped when
		/// the later one is smaller, so values 4, 1, 2 come out as 1, 2, 4.
		/// </summary>
		private List<GamePlayCell> SortList(List<GamePlayCell> data)
		{

			for (int i = 0; i <= data.Count; i++) {

				for (int j = i + 1; j < data.Count; j++) {
					if (int.Parse(data[j].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text) < int.Parse(data[i].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text)) {
						var swap = data[j];
						data[j] = data[i];
						data[i] = swap;
					}

				}

			}
			return data;
		}

		/// <summary>
		/// Restores the board from before the last move. The snapshot becomes the saved game first,
		/// so its score is loaded and any save after holds it; CreateNewGrid builds from the undo
		/// snapshot while IsUndoActive is true.
		/// </summary>
		public IEnumerator UndoCurrentMove()
		{
			// The snapshot is written into the save slots first, so CreateSavedBoard picks up the
			// undo score from PProgress.
			DestroyOptionsPresent.Invoke();
			if(Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic)
			{
				Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedBoardClassic = SavedBoardForUndo;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForClassic = UndoOptions;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedClassicScore = ScoreForUndo;
			}
			else
			{
				Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedBoardExtreme = SavedBoardForUndo;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForExtreme = UndoOptions;
				Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedExtremeScore = ScoreForUndo;
			}
			// With IsGameEnd false, the disposal runs to completion inside this call, so the old
			// board is gone before the wait.
			StartCoroutine(Instance.DisposeAndDestroyCurrentCells(false));
			// Only the first three option slots are destroyed here.
			for (int i = 0; i < 3; i++)
			{
				if (Instance.GeneratedOptions[i] != null)
				{
					Destroy(Instance.GeneratedOptions[i]);
				}
			}
			yield return new WaitForSeconds(0.3f);
			Instance.BoardParent.SetActive(true);
			IsUndoActive = true;
			// The saved board brings back the saved prices; the undo price just doubled is kept.
			int undoCost = CurrentUndoCost;
			Instance.CreateNewGrid();
			CurrentUndoCost = undoCost;
			// New lists are assigned instead of clearing the old ones, because PProgress now
			// refers to the old snapshot lists; clearing them would also empty the stored game.
			UndoOptions = new List<OptionProperties>();
			SavedBoardForUndo = new List<List<int>>();
			// IsUndoActive stays true for one more second after the rebuild.
			yield return new WaitForSeconds(1f);
			IsUndoActive = false;
		}

		/// <summary>
		/// Clear power: removes the lowest 5 tiles in Classic or 10 otherwise, among tiles of at
		/// most two digits. Example in Classic: eight such tiles are sorted and the five smallest
		/// are popped; exactly five are all removed; four or fewer show a not-enough-tiles popup
		/// and nothing is removed. In every case the board is saved and a move check runs one
		/// second later.
		/// </summary>
		private IEnumerator ClearFiveTiles()
		{
			// If a clear is already in progress, a second request ends at once.
			if(isClearRunning)
			{
				yield break;
			}
			UIButtonsScript.Instance.FadeInPowerUpTint(true);
			GameObject.Find("BGCam").GetComponent<Camera>().backgroundColor = BGColors[0];
			int numberOfTilesToRemove = Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic ? 5 : 10;
			isClearRunning = true;
			yield return new WaitForSeconds(1f);
			List<GamePlayCell> ClearableTiles = new List<GamePlayCell>();
			for (int i = 0; i < GeneratedCells.Count; i++)
			{
				for (int j = 0; j < GeneratedCells[i].Count; j++)
				{
					if(GeneratedCells[i][j].LinkedObject != null)
					{
						// A text of at most two characters means a value below 100: 64 qualifies,
						// 128 does not.
						if(GeneratedCells[i][j].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text.Length <= 2)
						{
							ClearableTiles.Add(GeneratedCells[i][j]);
						}
					}
				}
			}

			if(ClearableTiles.Count > numberOfTilesToRemove)
			{
				ClearableTiles = SortList(ClearableTiles);
				for (int i = 0; i < numberOfTilesToRemove; i++)
				{
					// Raised sorting orders draw the popping tile above its neighbours.
					ClearableTiles[i].LinkedObject.GetComponent<SpriteRenderer>().sortingOrder = 25;
					ClearableTiles[i].LinkedObject.transform.GetChild(0).GetComponent<SetSortingOrder>().SortingOrder = 26;
					ClearableTiles[i].LinkedObject.transform.GetChild(0).GetComponent<SetSortingOrder>().SetOrder();
					iTween.ScaleTo(ClearableTiles[i].LinkedObject, new Vector3(1.2f, 1.2f, 1f), 0.2f);
					yield return new WaitForSeconds(0.3f);
					Destroy(ClearableTiles[i].LinkedObject);
					// ColorIndex is left as it was. SaveBoard and the scans go by LinkedObject, so
					// the cell now counts as empty.
					ClearableTiles[i].IsLinked = false;
					ClearableTiles[i].LinkedObject = null;
				}
			}
			else if(ClearableTiles.Count == numberOfTilesToRemove)
			{
				for (int i = 0; i < ClearableTiles.Count; i++)
				{
					iTween.ScaleTo(ClearableTiles[i].LinkedObject, new Vector3(1.2f, 1.2f, 1f), 0.2f);
					yield return new WaitForSeconds(0.3f);
					Destroy(ClearableTiles[i].LinkedObject);
					ClearableTiles[i].IsLinked = false;
					ClearableTiles[i].LinkedObject = null;
				}
			}
			else
			{
				PopUpScript.Instance.popUpType = PopUpKind.Normal;
				PopUpScript.Instance.TextToReplace = new string[]{};
				PopUpScript.Instance.TextToInsert = new string[]{};
				PopUpScript.Instance.DisplayPopUp("notEnoughTiles", "notEnoughTile", 0f, "0", true);
				
			}
			
			isClearRunning = false;
			SaveBoard();

		UIButtonsScript.Instance.FadeInPowerUpTint(false);
			Invoke("CheckIfMovePossible",1f);
		}

		/// <summary>
		/// Restarts the match scan from the given row and column after checkDelay seconds. A forced
		/// call also clears the scan state and busy flags left by a previous merge.
		/// </summary>
		public void CheckForMatchesNew(float checkDelay = 0, int row = 0, int column = 0, bool isForcedCalled = false)
		{
			CheckDelay = checkDelay;
			scanStartRow = row;
			scanStartColumn = column;
			IsSmallestCheckk = false;
			IsForcedCalled = isForcedCalled;
			PossibleMatches = new List<GridIndexNew>();
			// A forced restart also drops the flood-fill lists and busy flags, so the scan may
			// start even if a merge left them set.
			if(IsForcedCalled)
			{
				ObjectsToCheck = new List<GameObject>();
				BaseObjectsChecked = new List<GamePlayCell>();
				IndexChecked = new List<string>();
				numberOfObjectsAround = 0;
				IsChecking = false;
				IsGameInIdleState = true;
				IsJoiningTiles = false;
			}
			// The scan is stopped and started by name, since StopCoroutine with a string only
			// stops coroutines started with the string form. A pending scan still waiting out its
			// delay is replaced.
			StopCoroutine("CheckForMatches");
			StartCoroutine("CheckForMatches");
		}

		/// <summary>
		/// Looks for the best cell to start merging. It runs a scan that only records match starts,
		/// waits 0.2 s, keeps the candidates whose row and column appear in Indexes, and restarts a
		/// normal scan from the one with the lowest value. Example: candidates (2,3) worth 4 and
		/// (1,1) worth 2, both in Indexes, give a scan from row 1, column 1. With no kept
		/// candidate, no merge scan follows.
		/// </summary>
		public IEnumerator CheckForMatchesNew(bool IsSmallestCheck, List<GridIndex> Indexes, float checkDelay = 0, bool isForcedCalled = false)
		{
			CheckDelay = checkDelay;
			scanStartRow = 0;
			scanStartColumn = 0;
			IsSmallestCheckk = IsSmallestCheck;
			IsForcedCalled = isForcedCalled;
			PossibleMatches = new List<GridIndexNew>();
			if(IsForcedCalled)
			{
				ObjectsToCheck = new List<GameObject>();
				BaseObjectsChecked = new List<GamePlayCell>();
				IndexChecked = new List<string>();
				numberOfObjectsAround = 0;
				IsChecking = false;
				IsGameInIdleState = true;
				IsJoiningTiles = false;
			}
			StopCoroutine("CheckForMatches");
			StartCoroutine("CheckForMatches");
			if(IsSmallestCheckk)
			{
				// The candidates recorded during these 0.2 s are the ones used. The flag is then
				// cleared, so the next scan merges instead of recording.
				yield return new WaitForSeconds(0.2f);
				IsSmallestCheckk = false;
				List<GridIndexNew> PossibleMatchesImp = new List<GridIndexNew>();
				if(PossibleMatches.Count > 0)
				{
					for (int i = 0; i < PossibleMatches.Count; i++)
					{
						for (int j = 0; j < Indexes.Count; j++)
						{
							if(PossibleMatches[i].Row == Indexes[j].Row)
							{
								if(PossibleMatches[i].Column == Indexes[j].Column)
								{
									PossibleMatchesImp.Add(PossibleMatches[i]);
								}
							}
						}
					}
				}
				if(PossibleMatchesImp.Count > 0)
				{
					// Exchange sort by ascending value, so index 0 ends up holding the lowest
					// candidate.
					for (int i = 0; i < PossibleMatchesImp.Count; i++)
					{
						for (int j = i+1; j < PossibleMatchesImp.Count; j++)
						{
							if(PossibleMatchesImp[i].value > PossibleMatchesImp[j].value)
							{
								if(PossibleMatchesImp[i].value != PossibleMatchesImp[j].value)
								{
									GridIndexNew swap = PossibleMatchesImp[i];
									PossibleMatchesImp[i] = PossibleMatchesImp[j];
									PossibleMatchesImp[j] = swap;
								}
							}
						}
					}
					scanStartRow = PossibleMatchesImp[0].Row;
					scanStartColumn = PossibleMatchesImp[0].Column;
					// This scan keeps the checkDelay given above and starts from the chosen cell,
					// skipping earlier columns in every row.
					StartCoroutine("CheckForMatches");
				}

				
			}
		}

		/// <summary>
		/// Scans cells from (scanStartRow, scanStartColumn). For each tile it flood-fills equal
		/// neighbors and, once enough are found, starts one merge. Busy flags drop overlapping scans.
		/// </summary>
		public IEnumerator CheckForMatches()
		{

			// The scan waits first, then gives up if a merge or another scan loop is active. The
			// restart that follows a merge comes from SetNewFormedCell.
			yield return new WaitForSeconds(CheckDelay);
			if(IsChecking || IsLoopRunning)
			{
				yield break;
			}
			IsGameInIdleState = false;
			bool IsGotInside = false;
			IsLoopRunning = true;

			for (int i = scanStartRow; i < GeneratedCells.Count; i++)
			{
				for (int j = scanStartColumn; j <GeneratedCells[i].Count; j++)
				{
					// Every occupied, enabled cell is tried as the start of a group, and the lists
					// are rebuilt for each one.
					if (GeneratedCells[i][j].LinkedObject != null && !GeneratedCells[i][j].IsDisabled)
					{
						ObjectsToCheck = new List<GameObject>();
						BaseObjectsChecked = new List<GamePlayCell>();
						IndexChecked = new List<string>();
						numberOfObjectsAround = 0;
						// Tile values live only in the tile text, so the value is parsed back
						// here, and neighbours are compared by text below.
						numberToCheck = int.Parse(GeneratedCells[i][j].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text);
						#region ObjectsToCheckNumber
						// The first four tests check the cells above, left, below and right.
						if (i - 1 >= 0 && GeneratedCells[i - 1][j].LinkedObject != null && GeneratedCells[i - 1][j].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString())
						{
							numberOfObjectsAround++;
							ObjectsToCheck.Add(GeneratedCells[i - 1][j].LinkedObject);
							BaseObjectsChecked.Add(GeneratedCells[i - 1][j]);
							IndexChecked.Add((i - 1).ToString() + j.ToString());
							CheckForChains(i - 1, j);
						}

						if (j - 1 >= 0 && GeneratedCells[i][j - 1].LinkedObject != null && GeneratedCells[i][j - 1].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString()) 
						{
							numberOfObjectsAround++;
							ObjectsToCheck.Add(GeneratedCells[i][j - 1].LinkedObject);
							BaseObjectsChecked.Add(GeneratedCells[i][j - 1]);
							IndexChecked.Add(i.ToString() + (j - 1).ToString());
							CheckForChains(i, j - 1);
						}

						if (i + 1 < GeneratedCells.Count && GeneratedCells[i + 1][j].LinkedObject != null && GeneratedCells[i + 1][j].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString())
						{
							numberOfObjectsAround++;
							ObjectsToCheck.Add(GeneratedCells[i + 1][j].LinkedObject);
							BaseObjectsChecked.Add(GeneratedCells[i + 1][j]);
							IndexChecked.Add((i + 1).ToString() + j.ToString());
							CheckForChains(i + 1, j);
						}

						if (j + 1 < GeneratedCells[i].Count && GeneratedCells[i][j + 1].LinkedObject != null && GeneratedCells[i][j + 1].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString())
						{
							numberOfObjectsAround++;
							ObjectsToCheck.Add(GeneratedCells[i][j + 1].LinkedObject);
							BaseObjectsChecked.Add(GeneratedCells[i][j + 1]);
							IndexChecked.Add(i.ToString() + (j + 1).ToString());
							CheckForChains(i, j + 1);
						}

						// The two diagonal neighbours depend only on column parity, since each
						// condition reduces to "j is even" or "j is odd". Even columns sit lower
						// and also touch (i+1, j-1) and (i+1, j+1); odd columns touch (i-1, j+1)
						// and (i-1, j-1). Example: (2,2) touches (1,2), (3,2), (2,1), (2,3), (3,1)
						// and (3,3).
						if (i + 1 < GeneratedCells.Count && j - 1 > 0) 
						{
							if (i % 2 == 0 && (i + j) % 2 == 0 || i % 2 != 0 && (i + j) % 2 != 0)
							{
								if (GeneratedCells[i + 1][j - 1].LinkedObject != null && GeneratedCells[i + 1][j - 1].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString())
								{
									numberOfObjectsAround++;
									ObjectsToCheck.Add(GeneratedCells[i + 1][j - 1].LinkedObject);
									BaseObjectsChecked.Add(GeneratedCells[i + 1][j - 1]);
									IndexChecked.Add((i + 1).ToString() + (j - 1).ToString());
									CheckForChains(i + 1, j - 1);
								}
							}
						}

						if (i - 1 >= 0 && j + 1 < GeneratedCells[i].Count)
						{
							if (i % 2 == 0 && (i + j) % 2 != 0 || i % 2 != 0 && (i + j) % 2 == 0)
							{
								if (GeneratedCells[i - 1][j + 1].LinkedObject != null && GeneratedCells[i - 1][j + 1].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString())
								{
									numberOfObjectsAround++;
									ObjectsToCheck.Add(GeneratedCells[i - 1][j + 1].LinkedObject);
									BaseObjectsChecked.Add(GeneratedCells[i - 1][j + 1]);
									IndexChecked.Add((i - 1).ToString() + (j + 1).ToString());
									CheckForChains(i - 1, j + 1);
								}
							}
						}

						if (i - 1 >= 0 && j - 1 >= 0) 
						{

							if (i % 2 == 0 && (i + j) % 2 != 0 || i % 2 != 0 && (i + j) % 2 == 0)
							{
								if (GeneratedCells[i - 1][j - 1].LinkedObject != null && GeneratedCells[i - 1][j - 1].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString())
								{
									numberOfObjectsAround++;
									ObjectsToCheck.Add(GeneratedCells[i - 1][j - 1].LinkedObject);
									BaseObjectsChecked.Add(GeneratedCells[i - 1][j - 1]);
									IndexChecked.Add((i - 1).ToString() + (j - 1).ToString());
									CheckForChains(i - 1, j - 1);
								}
							}
						}

						if (i + 1 < GeneratedCells.Count && j + 1 < GeneratedCells[i].Count)
						{
							if (i % 2 == 0 && (i + j) % 2 == 0 || i % 2 != 0 && (i + j) % 2 != 0)
							{
								if (GeneratedCells[i + 1][j + 1].LinkedObject != null && GeneratedCells[i + 1][j + 1].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString())
								{
									numberOfObjectsAround++;
									ObjectsToCheck.Add(GeneratedCells[i + 1][j + 1].LinkedObject);
									BaseObjectsChecked.Add(GeneratedCells[i + 1][j + 1]);
									IndexChecked.Add((i + 1).ToString() + (j + 1).ToString());
									CheckForChains(i + 1, j + 1);
								}
							}
						}

						#endregion
						
						// A chain from a neighbour usually leads back to the start tile, which is
						// not marked as visited. It is taken out here because it stays the base of
						// the merge.
						if (ObjectsToCheck.Contains(GeneratedCells[i][j].LinkedObject))
						{
							ObjectsToCheck.Remove(GeneratedCells[i][j].LinkedObject);
						}
						// Direct neighbours are added without consulting IndexChecked, and a chain
						// from another neighbour may add them again, so duplicates are dropped
						// before counting.
						ObjectsToCheck = RemoveDuplicates(ObjectsToCheck);
						BaseObjectsChecked = RemoveDuplicates(BaseObjectsChecked);

						// Example: a 4 with two touching 4s, or a chain of two more 4s, gives two
						// other objects, enough for the default group of three.
						// CheckForMatchesInternal sets IsChecking before its first yield, so only
						// the first group of this pass merges, though the loop still runs to the
						// end.
						if (ObjectsToCheck.Count >= NumberOfCellsToMatch - 1 && !IsChecking)
						{
							IsGotInside = true;


							if(!IsSmallestCheckk)
							{
								// The merge receives the current ObjectsToCheck list. Later
								// iterations replace the field with new lists rather than changing
								// this one.
								StartCoroutine(CheckForMatchesInternal(ObjectsToCheck, int.Parse(GeneratedCells[i][j].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text), GeneratedCells[i][j].gameObject, GeneratedCells[i][j].GetComponent<GamePlayCell>().LinkedObject));
							}
							else
							{
								// In recording mode, the start cell and its value are noted and no
								// merge starts. Clearing IsGotInside lets the end-of-scan checks
								// run.
								GridIndexNew match = new GridIndexNew();
								match.Row = i;
								match.Column = j;
								match.value = numberToCheck;
								PossibleMatches.Add(match);
								IsGotInside = false;
							}
						}
					}
				}
			}
			IsLoopRunning = false;
			// No merge started, so the busy flags are released and the game-over checks run. A
			// forced restart began at a merged cell, so one unforced scan from (0,0) follows to
			// cover the cells it skipped.
			if (!IsGotInside)
			{
				IsChecking = false;
				CheckIfMovePossible();
				CheckIfBoardIsFull();
				IsGameInIdleState = true;
				if(IsForcedCalled && !IsSmallestCheckk)
				{
					IsForcedCalled = false;
					CheckForMatchesNew();
				}
				
			}
		}

		/// <summary>
		/// Returns a new list holding the first occurrence of each object, in the original order.
		/// </summary>
		private List<GameObject> RemoveDuplicates(List<GameObject> objects)
		{
			List<GameObject> newOjects = new List<GameObject>();
			for(int i = 0; i < objects.Count; i++)
			{
				if(!newOjects.Contains(objects[i]))
				{
					newOjects.Add(objects[i]);
				}
			}
			return newOjects;
		}
		/// <summary>
		/// Same as above, for base cells.
		/// </summary>
		private List<GamePlayCell> RemoveDuplicates(List<GamePlayCell> objects)
		{
			List<GamePlayCell> newOjects = new List<GamePlayCell>();
			for(int i = 0; i < objects.Count; i++)
			{
				if(!newOjects.Contains(objects[i]))
				{
					newOjects.Add(objects[i]);
				}
			}
			return newOjects;
		}

		/// <summary>
		/// Recursive flood fill from (i, j) over the same six neighbours as the scan. Each touching
		/// tile whose text equals numberToCheck and whose key is not yet in IndexChecked is
		/// recorded and explored in turn. Marking the key before recursing stops cycles, and the
		/// depth is bounded by the number of cells.
		/// </summary>
		private void CheckForChains(int i, int j)
		{
			if (i - 1 >= 0 && GeneratedCells[i - 1][j].LinkedObject != null && GeneratedCells[i - 1][j].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString()) {
				if (!IndexChecked.Contains((i - 1).ToString() + j.ToString()))
				{
					numberOfObjectsAround++;
					ObjectsToCheck.Add(GeneratedCells[i - 1][j].LinkedObject);
					BaseObjectsChecked.Add(GeneratedCells[i - 1][j]);
					IndexChecked.Add((i - 1).ToString() + j.ToString());
					CheckForChains(i - 1, j);
				}
			}

			if (j - 1 >= 0 && GeneratedCells[i][j - 1].LinkedObject != null && GeneratedCells[i][j - 1].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString()) {
				if (!IndexChecked.Contains(i.ToString() + (j - 1).ToString()))
				{
					numberOfObjectsAround++;
					ObjectsToCheck.Add(GeneratedCells[i][j - 1].LinkedObject);
					BaseObjectsChecked.Add(GeneratedCells[i][j - 1]);
					IndexChecked.Add(i.ToString() + (j - 1).ToString());
					CheckForChains(i, j - 1);
				}
			}

			if (i + 1 < GeneratedCells.Count && GeneratedCells[i + 1][j].LinkedObject != null && GeneratedCells[i + 1][j].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString()) {
				if (!IndexChecked.Contains((i + 1).ToString() + j.ToString()))
				{
					numberOfObjectsAround++;
					ObjectsToCheck.Add(GeneratedCells[i + 1][j].LinkedObject);
					BaseObjectsChecked.Add(GeneratedCells[i + 1][j]);
					IndexChecked.Add((i + 1).ToString() + j.ToString());
					CheckForChains(i + 1, j);
				}
			}

			if (j + 1 < GeneratedCells[i].Count && GeneratedCells[i][j + 1].LinkedObject != null && GeneratedCells[i][j + 1].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString()) {
				if (!IndexChecked.Contains(i.ToString() + (j + 1).ToString()))
				{
					numberOfObjectsAround++;
					ObjectsToCheck.Add(GeneratedCells[i][j + 1].LinkedObject);
					BaseObjectsChecked.Add(GeneratedCells[i][j + 1]);
					IndexChecked.Add(i.ToString() + (j + 1).ToString());
					CheckForChains(i, j + 1);
				}
			}

			if (i + 1 < GeneratedCells.Count && j - 1 > 0) {
				if (i % 2 == 0 && (i + j) % 2 == 0 || i % 2 != 0 && (i + j) % 2 != 0) {
					if (GeneratedCells[i + 1][j - 1].LinkedObject != null && GeneratedCells[i + 1][j - 1].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString()) {
						if (!IndexChecked.Contains((i + 1).ToString() + (j - 1).ToString()))
						{
							numberOfObjectsAround++;
							ObjectsToCheck.Add(GeneratedCells[i + 1][j - 1].LinkedObject);
							BaseObjectsChecked.Add(GeneratedCells[i + 1][j - 1]);
							IndexChecked.Add((i + 1).ToString() + (j - 1).ToString());
							CheckForChains(i + 1, j - 1);
						}
					}
				}
			}

			if (i - 1 >= 0 && j + 1 < GeneratedCells[i].Count) {
				if (i % 2 == 0 && (i + j) % 2 != 0 || i % 2 != 0 && (i + j) % 2 == 0) {
					if (GeneratedCells[i - 1][j + 1].LinkedObject != null && GeneratedCells[i - 1][j + 1].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString()) {
						if (!IndexChecked.Contains((i - 1).ToString() + (j + 1).ToString()))
						{
							numberOfObjectsAround++;
							ObjectsToCheck.Add(GeneratedCells[i - 1][j + 1].LinkedObject);
							BaseObjectsChecked.Add(GeneratedCells[i - 1][j + 1]);
							IndexChecked.Add((i - 1).ToString() + (j + 1).ToString());
							CheckForChains(i - 1, j + 1);
						}
					}
				}
			}

			if (i - 1 >= 0 && j - 1 >= 0) {
				if (i % 2 == 0 && (i + j) % 2 != 0 || i % 2 != 0 && (i + j) % 2 == 0)
				{
					if (GeneratedCells[i - 1][j - 1].LinkedObject != null && GeneratedCells[i - 1][j - 1].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString())
					{
						if (!IndexChecked.Contains((i - 1).ToString() + (j - 1).ToString()))
						{
							numberOfObjectsAround++;
							ObjectsToCheck.Add(GeneratedCells[i - 1][j - 1].LinkedObject);
							BaseObjectsChecked.Add(GeneratedCells[i - 1][j - 1]);
							IndexChecked.Add((i - 1).ToString() + (j - 1).ToString());
							CheckForChains(i - 1, j - 1);
						}
					}
				}
			}

			if (i + 1 < GeneratedCells.Count && j + 1 < GeneratedCells[i].Count) {
				if (i % 2 == 0 && (i + j) % 2 == 0 || i % 2 != 0 && (i + j) % 2 != 0) {
					if (GeneratedCells[i + 1][j + 1].LinkedObject != null && GeneratedCells[i + 1][j + 1].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text == numberToCheck.ToString()) {
						if (!IndexChecked.Contains((i + 1).ToString() + (j + 1).ToString()))
						{
							numberOfObjectsAround++;
							ObjectsToCheck.Add(GeneratedCells[i + 1][j + 1].LinkedObject);
							BaseObjectsChecked.Add(GeneratedCells[i + 1][j + 1]);
							IndexChecked.Add((i + 1).ToString() + (j + 1).ToString());
							CheckForChains(i + 1, j + 1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Animates and scores one merge. The base tile absorbs each included tile in turn, and its
		/// value doubles per absorbed tile, so a 2 with two matching tiles becomes 2 x 2 x 2 = 8,
		/// and with three it becomes 16. The final value is added to the score, and
		/// SetNewFormedCell then replaces the base tile.
		/// </summary>
		private IEnumerator CheckForMatchesInternal(List<GameObject> IncludedCells, int numberToCheck, GameObject BaseCell, GameObject BaseCellLinkedObject)
		{
			if (IncludedCells.Count > 0)
			{
				// Both flags are set before the first yield, so the scan that started this
				// coroutine sees IsChecking and begins no second merge in the same pass.
				IsJoiningTiles = true;
				IsChecking = true;
				// The base tile is read before RemoveLinkedObjects, because the flood fill usually
				// lists the base cell among the cells to unlink.
				GameObject linkedObj = BaseCell.GetComponent<GamePlayCell>().LinkedObject;
				// Unlinking must happen now, before the yield, while BaseObjectsChecked still
				// holds this group; the continuing scan soon replaces that field. The rest of the
				// scan skips the unlinked cells even though their tiles are still animating.
				RemoveLinkedObjects(ref BaseObjectsChecked);
				yield return new WaitForSeconds(0.15f);
				int newnumber = numberToCheck;
				int colorIndexCheck = 0;
				for (int i = 0; i < IncludedCells.Count; i++)
				{
					// The text's inner child is reparented to the tile, and the tile and its text
					// are lifted above the base tile (+3 and +4), so the absorbed tile draws over
					// the base while it moves.
					IncludedCells[i].transform.GetChild(0).GetChild(0).GetComponent<Renderer>().sortingOrder = IncludedCells[i].GetComponent<Renderer>().sortingOrder -1;
					IncludedCells[i].transform.GetChild(0).GetChild(0).parent = IncludedCells[i].transform;
					IncludedCells[i].GetComponent<SpriteRenderer>().sortingOrder = linkedObj.GetComponent<SpriteRenderer>().sortingOrder + 3;
					IncludedCells[i].transform.GetChild(0).GetComponent<SetSortingOrder>().SortingOrder = linkedObj.GetComponent<SpriteRenderer>().sortingOrder + 4;
					IncludedCells[i].transform.GetChild(0).GetComponent<SetSortingOrder>().SetOrder();
					Singleton<SFX>.Me.AudioPlaySFX(SFXType.MergeTiles);
					iTween.ScaleTo(IncludedCells[i], new Vector3(1.15f, 1.15f, 1f), 0.05f);
					yield return new WaitForSeconds(0.05f);
					iTween.MoveTo(IncludedCells[i], BaseCell.transform.position + new Vector3(0f, 0f, -1.5f), 0.1f);
					iTween.ScaleTo(IncludedCells[i], new Vector3(1.05f, 1.05f, 1f), 0.1f);

					yield return new WaitForSeconds(0.12f);
					// The value doubles once per absorbed tile. colorIndexCheck is the index of
					// the new value in GamePlayNumbers; once the value passes 1024, it keeps the
					// last index found, which is 0 if none was.
					newnumber *= 2;
					for (int j = 0; j < GamePlayNumbers.Length; j++)
					{
						if(newnumber == GamePlayNumbers[j])
						{
							colorIndexCheck = j;
							break;
						}
					}
					linkedObj.GetComponent<SpriteRenderer>().sprite = IncludedCells[i].GetComponent<SpriteRenderer>().sprite;
					linkedObj.GetComponent<SpriteRenderer>().color = GamePlayCellColors[colorIndexCheck];
					linkedObj.transform.GetChild(0).GetComponent<exSpriteFont>().text = newnumber.ToString();
					// The base text material is made transparent before RefreshText redraws it.
					// The absorbed tile then fades out and the base tile fades in.
					linkedObj.transform.GetChild(0).GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
					linkedObj.transform.GetChild(0).GetComponent<RefreshText>().Refresh();
					iTween.ColorTo(IncludedCells[i], iTween.Hash("a", 0.0f, "includechildren", false, "time", 0.05f));
					yield return new WaitForSeconds(0.06f);
					iTween.ColorTo(linkedObj, iTween.Hash("a", 1f, "includechildren", false, "time", 0.05f));
					yield return new WaitForSeconds(0.025f);
					Destroy(IncludedCells[i]);
				}
				// Only the final value is scored, so three 2s add 8.
				CurrentScore += newnumber;
				if(newnumber >= 16)
				{
					CustomParticlesHandler.instance.CreateGrowingParticleCC2(newnumber.ToString(), BaseCell.transform.position, GamePlayCellColors[colorIndexCheck]);
				}
				// A combo text appears when more than two tiles are absorbed. Its level is 1 +
				// absorbed - NumberOfCellsToMatch, so three absorbed tiles give level 1 with the
				// default size.
				if(IncludedCells.Count > 2)
				{
					CustomParticlesHandler.instance.CreateFloatingTextCC2(CustomParticlesHandler.GetComboText(1 + IncludedCells.Count - NumberOfCellsToMatch), BaseCell.transform.position, GamePlayCellColors[colorIndexCheck]);
				}
				ScoreEffect(BestScoreText.transform.position, BaseCell.transform.position, newnumber, GamePlayCellColors[colorIndexCheck]);
				GameObject.Find("BGCam").GetComponent<Camera>().backgroundColor = BGColors[0];
				yield return new WaitForSeconds(0.1f);
				// A forced restart during the animation clears IsJoiningTiles, and then no new
				// tile is set here.
				if(IsJoiningTiles)
				{
					StartCoroutine(SetNewFormedCell(BaseCell, BaseCellLinkedObject, newnumber));
				}
			}
			yield break;
		}
		/// <summary>
		/// Takes a score-text object from PrefabsFactory, places it at pos with unit scale and
		/// clears its trail, so none of an old path is drawn.
		/// </summary>
		public GameObject GetMoveObj(Vector3 pos)
		{
    		GameObject go = PrefabsFactory.Instantiate(AnimTextMesh, 1);
    		go.transform.localScale = new Vector3(1f, 1f, 1f);
			go.SetActive(true);
			go.transform.position = pos;
			pos.z -= 0.25f;
			go.GetComponentInChildren<TrailRenderer>().Clear();
			return go;
		}
		
		/// <summary>
		/// Flies the merged value from startPos to destPos in 0.5 s, tinted with the tile colour.
		/// The z offsets of 1 and 0.5 keep it in front, and the copy goes back to PrefabsFactory
		/// when the move ends.
		/// </summary>
		private void ScoreEffect(Vector3 destPos, Vector3 startPos, int value, Color c)
		{
			GameObject scoreCopy = GetMoveObj(startPos);
			startPos.z -= 1;
			destPos.z -= 0.5f;
			scoreCopy.transform.position = startPos;
			TextMesh text = scoreCopy.GetComponentInChildren<TextMesh>();
			text.characterSize = 0.15f;
			text.text = value.ToString();
			text.color = c;

			float time = 0.5f;
			bTween.instance.MoveTo(scoreCopy.transform, destPos, time, false, bTween.eLoopType.None, Ease.Linear, true);
			PrefabsFactory.Destroy(scoreCopy, time);
		}

		/// <summary>
		/// iTween onupdate callback for the score counter. Rounding up shows 12.2 as 13 and lands
		/// exactly on whole-number targets.
		/// </summary>
		private void AnimateCurrentScore(float val)
		{
			ScoreText.text = Mathf.CeilToInt(val).ToString();
		}

		private void AnimateBestScore(float val)
		{
			BestScoreText.text = Mathf.CeilToInt(val).ToString();
		}

		/// <summary>
		/// Clears the link on each cell without destroying its tile; the merge animation destroys
		/// the tiles.
		/// </summary>
		private void RemoveLinkedObjects(ref List<GamePlayCell> BaseCellsToUnLink)
		{
			foreach (var cell in BaseCellsToUnLink)
			{
				cell.IsLinked = false;
				cell.LinkedObject = null;
			}
		}

		/// <summary>
		/// Places the merged value as a new tile on the base cell, applies the big-tile bonus,
		/// updates the best score and score display, then resets the scan state. It ends by
		/// starting a forced scan from this cell, which chains cascades.
		/// </summary>
		private IEnumerator SetNewFormedCell(GameObject cell, GameObject linkedObj, int numberToSet)
		{
			int colorIndexCheck = -1;
			for (int i = 0; i < GamePlayNumbers.Length; i++)
			{
				if(numberToSet == GamePlayNumbers[i])
				{
					colorIndexCheck = i;
					break;
				}
			}
			// A new highest value raises the option limit, e.g. forming 32 (index 5) while the
			// limit is 4 raises it to 6. Values of 256 and up never raise it, and Classic caps it
			// at 7.
			if(colorIndexCheck > maxNumberOfOption-1 && numberToSet < 256)
			{
				maxNumberOfOption = colorIndexCheck + 1;
			}
			if(Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic)
			{
				maxNumberOfOption = Mathf.Clamp(maxNumberOfOption, 0, 7);
			}

			// The animated base tile is replaced by a fresh prefab instance.
			if (linkedObj != null)
			{
				Destroy(linkedObj);
			}

			// A cell destroyed in the meantime compares equal to null in Unity, which ends the
			// coroutine here.
			if (cell == null)
				yield break;
			GameObject newObj = GameObject.Instantiate(GamePlayCell);
			newObj.transform.position = cell.transform.position + new Vector3(0f, 0f, -0.5f);
			newObj.transform.localScale = cell.transform.localScale;
			newObj.GetComponent<SpriteRenderer>().sortingOrder = 11;
			
			cell.GetComponent<GamePlayCell>().LinkedObject = newObj;
			newObj.transform.parent = BoardParent.transform;
			cell.GetComponent<GamePlayCell>().IsLinked = true;
			// Values above 1024 are not in GamePlayNumbers and use colour index 8.
			if (colorIndexCheck == -1) {
				cell.GetComponent<GamePlayCell>().LinkedObject.GetComponent<SpriteRenderer>().color = GamePlayCellColors[8];
				cell.GetComponent<GamePlayCell>().ColorIndex = 8;
			}
			else {
				cell.GetComponent<GamePlayCell>().LinkedObject.GetComponent<SpriteRenderer>().color = GamePlayCellColors[colorIndexCheck];
				cell.GetComponent<GamePlayCell>().ColorIndex = colorIndexCheck;
			}
			cell.GetComponent<GamePlayCell>().LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text = numberToSet.ToString();
			RefreshBoardObjects.Invoke();

			// Classic removes any tile of 256 or more and pays a bonus. The merge already scored
			// the value, so these additions top the tile up to a round total: 256 + 744 = 1000,
			// 512 + 1988 = 2500, 1024 + 3976 = 5000. The counter on the tile counts up to that
			// total. Above 1024, the bonus is five times the value.
			if(numberToSet >= 256 && Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic)
			{
				yield return new WaitForSeconds(0.3f);
				cell.GetComponent<GamePlayCell>().LinkedObject.GetComponent<SpriteRenderer>().sortingOrder = 22;
				cell.GetComponent<GamePlayCell>().LinkedObject.transform.GetChild(0).GetComponent<Renderer>().sortingOrder = 23;
				tempTextHighScoreCell = cell.GetComponent<GamePlayCell>().LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>();
				int scoreadded = 0;
				if(numberToSet == 256)
				{
					CurrentScore += 744;
					scoreadded = 1000;
				}
				else if(numberToSet == 512)
				{
					CurrentScore += 1988;
					scoreadded = 2500;
				}
				else if(numberToSet == 1024)
				{
					CurrentScore += 3976;
					scoreadded = 5000;
				}
				else if(numberToSet > 1024)
				{
					CurrentScore += numberToSet * 5;
					scoreadded = numberToSet * 5;
				}
				iTween.ScaleTo(cell.GetComponent<GamePlayCell>().LinkedObject, new Vector3(1.2f, 1.2f, 1f), 0.4f);
				iTween.ValueTo(tempTextHighScoreCell.gameObject, iTween.Hash("from", 0, "to", scoreadded, "time", 0.3f, "onupdate","AnimateBigScoreCellNumber", "onupdatetarget", this.gameObject, "oncompletetarget", this.gameObject));
				yield return new WaitForSeconds(0.35f);
				iTween.MoveTo(tempTextHighScoreCell.gameObject, new Vector3(0f, 7.09f, -0.065f), 0.3f);
				yield return new WaitForSeconds(0.3f);
				if(!Singleton<GUtilityForCellConnect2>.Me.PProgress.IsTutorial)
				{
					Singleton<MSOnPSManager>.Me.CreateSmallStarBrust(ScoreText.transform.position);
				}
				Singleton<MSOnPSManager>.Me.CreateDust(cell.GetComponent<GamePlayCell>().LinkedObject.transform, Color.red).GetComponent<Renderer>().sortingOrder = cell.GetComponent<GamePlayCell>().LinkedObject.GetComponent<SpriteRenderer>().sortingOrder + 1;
				Singleton<SFX>.Me.AudioPlaySFX(SFXType.Effect256);
				iTween.ShakePosition(GamePlayCamera.gameObject, new Vector3(0.2f, 0.2f, 0f), 0.2f);
				Destroy(cell.GetComponent<GamePlayCell>().LinkedObject);
				// The cell is freed, so the forced scan below treats it as empty.
				cell.GetComponent<GamePlayCell>().LinkedObject = null;
				cell.GetComponent<GamePlayCell>().IsLinked = false;
			}

			// Extreme removes tiles of 2048 and up in the same way; 2048 is topped up to 10000
			// (2048 + 7952).
			if(numberToSet >= 2048 && Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Extreme)
			{
				yield return new WaitForSeconds(0.3f);
				cell.GetComponent<GamePlayCell>().LinkedObject.GetComponent<SpriteRenderer>().sortingOrder = 22;
				cell.GetComponent<GamePlayCell>().LinkedObject.transform.GetChild(0).GetComponent<Renderer>().sortingOrder = 23;
				tempTextHighScoreCell = cell.GetComponent<GamePlayCell>().LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>();
				int scoreadded = 0;
				if(numberToSet == 1024)
				{
					CurrentScore += 3976;
					scoreadded = 5000;
				}
				else if(numberToSet == 2048)
				{
					CurrentScore += 7952;
					scoreadded = 10000;
				}
				else if(numberToSet > 2048)
				{
					CurrentScore += numberToSet * 15;
					scoreadded = numberToSet * 5 + numberToSet;
				}
				iTween.ScaleTo(cell.GetComponent<GamePlayCell>().LinkedObject, new Vector3(1.2f, 1.2f, 1f), 0.4f);
				iTween.ValueTo(tempTextHighScoreCell.gameObject, iTween.Hash("from", 0, "to", scoreadded, "time", 0.3f, "onupdate","AnimateBigScoreCellNumber", "onupdatetarget", this.gameObject, "oncompletetarget", this.gameObject));
				yield return new WaitForSeconds(0.35f);
				iTween.MoveTo(tempTextHighScoreCell.gameObject, new Vector3(1.46f, 8.09f, -0.06f), 0.3f);
				yield return new WaitForSeconds(0.3f);
				if(!Singleton<GUtilityForCellConnect2>.Me.PProgress.IsTutorial)
				{
					Singleton<MSOnPSManager>.Me.CreateSmallStarBrust(ScoreText.transform.position);
				}
				Singleton<MSOnPSManager>.Me.CreateDust(cell.GetComponent<GamePlayCell>().LinkedObject.transform, Color.red).GetComponent<Renderer>().sortingOrder = cell.GetComponent<GamePlayCell>().LinkedObject.GetComponent<SpriteRenderer>().sortingOrder + 1;
				Singleton<SFX>.Me.AudioPlaySFX(SFXType.Effect256);
				iTween.ShakePosition(GamePlayCamera.gameObject, new Vector3(0.2f, 0.2f, 0f), 0.2f);
				Destroy(cell.GetComponent<GamePlayCell>().LinkedObject);
				cell.GetComponent<GamePlayCell>().LinkedObject = null;
				cell.GetComponent<GamePlayCell>().IsLinked = false;
			}

			if(Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic)
			{
				if(Singleton<GUtilityForCellConnect2>.Me.PProgress.BestScoreClassic < CurrentScore)
				{
					// The star burst, sound and shake play once per game, since BestScoreAnimated
					// resets in CreateNewGrid. They never play for a first-ever best, where the
					// old best is 0, or in the tutorial.
					if(Singleton<GUtilityForCellConnect2>.Me.PProgress.BestScoreClassic != 0 && !BestScoreAnimated && !Singleton<GUtilityForCellConnect2>.Me.PProgress.IsTutorial)
					{
						Singleton<MSOnPSManager>.Me.CreateSmallStarBrust(BestScoreText.transform.position);
						BestScoreAnimated = true;
						Singleton<SFX>.Me.AudioPlaySFX(SFXType.HighScore);
						iTween.ShakePosition(GamePlayCamera.gameObject, new Vector3(0.2f, 0.2f, 0f), 0.2f);
					}
					Singleton<GUtilityForCellConnect2>.Me.PProgress.BestScoreClassic = CurrentScore;
					// The counter starts from the text currently shown, with thousands separators
					// stripped before parsing.
					iTween.ValueTo(BestScoreText.gameObject, iTween.Hash("from", int.Parse(BestScoreText.text.Replace(",", string.Empty)), "to", CurrentScore, "time", 0.5f, "onupdate","AnimateBestScore", "onupdatetarget", this.gameObject, "oncompletetarget", this.gameObject));
					BestScoreText.text = CurrentScore.ToString();
				}
			}
			else
			{
				if(Singleton<GUtilityForCellConnect2>.Me.PProgress.BestScoreExtreme < CurrentScore)
				{
					Singleton<GUtilityForCellConnect2>.Me.PProgress.BestScoreExtreme = CurrentScore;
					iTween.ValueTo(BestScoreText.gameObject, iTween.Hash("from", int.Parse(BestScoreText.text.Replace(",", string.Empty)), "to", CurrentScore, "time", 0.5f, "onupdate","AnimateBestScore", "onupdatetarget", this.gameObject, "oncompletetarget", this.gameObject));
				}
			}
			Singleton<SFX>.Me.AudioPlaySFX(SFXType.NumberFlyginToScore);
			iTween.ValueTo(ScoreText.gameObject, iTween.Hash("from", int.Parse(ScoreText.text.Replace(",", string.Empty)), "to", CurrentScore, "time", 0.5f, "onupdate","AnimateCurrentScore", "onupdatetarget", this.gameObject, "oncompletetarget", this.gameObject));
			// Clearing the flags here releases the busy state before the forced scan. That scan
			// starts at this cell's row and column, so earlier rows, and earlier columns in every
			// row, wait for the unforced follow-up that runs once a forced scan finds nothing.
			ObjectsToCheck = new List<GameObject>();
			BaseObjectsChecked = new List<GamePlayCell>();
			IndexChecked = new List<string>();
			numberOfObjectsAround = 0;
			IsChecking = false;
			IsGameInIdleState = true;
			IsJoiningTiles = false;
			CheckForMatchesNew(0f, cell.GetComponent<GamePlayCell>().RowNumber, cell.GetComponent<GamePlayCell>().ColumnNumber, isForcedCalled : true);
		}

		/// <summary>
		/// Counter callback that writes the big-tile bonus onto the tile text.
		/// </summary>
		private void AnimateBigScoreCellNumber(float value)
		{
			tempTextHighScoreCell.text = Mathf.CeilToInt(value).ToString();
		}

		private exSpriteFont tempTextHighScoreCell;
		private bool BestScoreAnimated = false;

		private bool azv = false;
		/// <summary>
		/// Both flags are reset by CreateNewGrid, and HandDisplayed limits the help hand to one
		/// showing per game.
		/// </summary>
		private bool IsPowerHelpPopUpInMiddleCalled = false;
		private bool HandDisplayed = false;
		/// <summary>
		/// Over all free, enabled cells, returns the most free cells in a group of three mutually
		/// touching cells: 0 when no cell is free, otherwise 1 to 3. Each cell is tested with two
		/// groups, its two touching cells in the next column, or the cell below plus the
		/// next-column cell touching both. As a side effect it counts free cells and switches the
		/// power-up buttons.
		/// </summary>
		public int CheckMinimumNumberOfOptionToPlace()
		{
			// Flat list in row-major order, with -1 for occupied or disabled cells; tempIndex
			// walks it in step with i and j.
			NumberAvailableForEachCell = new List<int>();
			int tempIndex = 0;
        	for (int i = 0; i < GeneratedCells.Count; i++)
			{
				for (int j = 0; j < GeneratedCells[i].Count; j++)
				{
					NumberAvailableForEachCell.Add(-1);
					if (GeneratedCells[i][j].LinkedObject == null && !GeneratedCells[i][j].IsDisabled)
					{
						NumberAvailableForEachCell[tempIndex] = 1;
						// Column parity again decides the layout. Odd columns (this branch) touch
						// (i-1, j+1) and (i, j+1) in the next column, and even ones touch (i, j+1)
						// and (i+1, j+1). In an odd column on row 0, neither neighbour is counted.
						if (i % 2 != 0 && (i + j) % 2 == 0 || i % 2 == 0 && (i + j) % 2 != 0)
						{
							if (i - 1 >= 0 && j + 1 < GeneratedCells[i].Count)
							{
								if(GeneratedCells[i - 1][j + 1].LinkedObject == null && !GeneratedCells[i - 1][j + 1].IsDisabled)
								{
									NumberAvailableForEachCell[tempIndex]++;
								}
								if (j + 1 < GeneratedCells[i].Count && GeneratedCells[i][j + 1].LinkedObject == null && !GeneratedCells[i][j + 1].IsDisabled)
								{
									NumberAvailableForEachCell[tempIndex]++;
								}
							}
						}
						else if (i % 2 != 0 && (i + j) % 2 != 0 || i % 2 == 0 && (i + j) % 2 == 0)
						{
							if (j + 1 < GeneratedCells[i].Count)
							{
								if (GeneratedCells[i][j + 1].LinkedObject == null && !GeneratedCells[i][j + 1].IsDisabled)
								{
									NumberAvailableForEachCell[tempIndex]++;
								}
								// Row bounds are tested against the row length, which is the same
								// number on these square boards.
								if (i + 1 < GeneratedCells[i].Count && j + 1 < GeneratedCells[i].Count && GeneratedCells[i + 1][j + 1].LinkedObject == null && !GeneratedCells[i + 1][j + 1].IsDisabled)
								{
									NumberAvailableForEachCell[tempIndex]++;
								}
							}
						}

						// The larger of the two counts is kept. Example: in an even column with
						// (i, j+1) occupied but (i+1, j) and (i+1, j+1) free, the first count is 2
						// and this one is 3, so the cell scores 3.
						int downwardCount = 1;
						if (i % 2 != 0 && (i + j) % 2 == 0 || i % 2 == 0 && (i + j) % 2 != 0)
						{
							if (i + 1 < GeneratedCells[i].Count)
							{
								if(GeneratedCells[i + 1][j].LinkedObject == null && !GeneratedCells[i + 1][j].IsDisabled)
								{
									downwardCount++;
								}
								if (j + 1 < GeneratedCells[i].Count && GeneratedCells[i][j + 1].LinkedObject == null && !GeneratedCells[i][j + 1].IsDisabled)
								{
									downwardCount++;
								}
							}
						}
						else if (i % 2 != 0 && (i + j) % 2 != 0 || i % 2 == 0 && (i + j) % 2 == 0)
						{
							if (i + 1 < GeneratedCells[i].Count)
							{
								if (GeneratedCells[i + 1][j].LinkedObject == null && !GeneratedCells[i + 1][j].IsDisabled)
								{
									downwardCount++;
								}
								if (i + 1 < GeneratedCells[i].Count && j + 1 < GeneratedCells[i].Count && GeneratedCells[i + 1][j + 1].LinkedObject == null && !GeneratedCells[i + 1][j + 1].IsDisabled)
								{
									downwardCount++;
								}
							}
						}
						if(NumberAvailableForEachCell[tempIndex] < downwardCount)
						{
							NumberAvailableForEachCell[tempIndex] = downwardCount;
						}
					}
					tempIndex++;
				}
			}
			
			// Example: free cells scoring 1, 3 and 2 return 3 and count three free cells.
			int maxNumber = 0;
			int freeCellsCount = 0;
			for (int i = 0; i < NumberAvailableForEachCell.Count; i++)
			{
				if(maxNumber < NumberAvailableForEachCell[i] && NumberAvailableForEachCell[i] != -1)
				{
					maxNumber = NumberAvailableForEachCell[i];
				}
				if(NumberAvailableForEachCell[i] != -1)
				{
					freeCellsCount++;
				}
			}

		// Eight or fewer free cells counts as a nearly full board: the powers are highlighted in every game,
		// the help popup once ever, because the saved IsPowerHelpPopUpCalled flag stays true.
		if(freeCellsCount <= 8 && !IsPowerHelpPopUpInMiddleCalled)
		{
			if(!Singleton<GUtilityForCellConnect2>.Me.PProgress.IsPowerHelpPopUpCalled)
			{
				PopUpScript.Instance.popUpType = PopUpKind.PowerUpHelp;
				PopUpScript.Instance.TextToReplace = new string[]{"X"};
				PopUpScript.Instance.TextToInsert = new string[]{Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic ? "5" :"10" };
				PopUpScript.Instance.DisplayPopUp("tryPowers", "powerHelp2", 0f, "0", true);
				if(!HandDisplayed)
				{
					HandDisplayed = true;
					PlayHands();
				}
				Singleton<GUtilityForCellConnect2>.Me.PProgress.IsPowerHelpPopUpCalled = true;
			}
			if(!PopUpScript.Instance.IsPopupDisplayed)
			{
				HideHands();
			}
			UIButtonsScript.Instance.PowerUpMinusFiveButton.SetActive(true);
			UIButtonsScript.Instance.PowerUpSwitchTileButton.SetActive(true);
			UIButtonsScript.Instance.PowerUpNewOptionsButton.SetActive(true);
			UIButtonsScript.Instance.PowerUpMinusFiveButtonAnimator.SetBool("PlayScale", true);
			UIButtonsScript.Instance.PowerUpSwitchTileButtonAnimator.SetBool("PlayScale", true);
			UIButtonsScript.Instance.PowerUpNewOptionsButtonAnimator.SetBool("PlayScale", true);
		}
		else if(freeCellsCount > 8 && Singleton<GUtilityForCellConnect2>.Me.PProgress.IsPowerHelpPopUpCalled)
		{
			UIButtonsScript.Instance.PowerUpMinusFiveButton.SetActive(false);
			UIButtonsScript.Instance.PowerUpSwitchTileButton.SetActive(false);
			UIButtonsScript.Instance.PowerUpNewOptionsButton.SetActive(false);
			UIButtonsScript.Instance.PowerUpMinusFiveButtonAnimator.SetBool("PlayScale", false);
			UIButtonsScript.Instance.PowerUpSwitchTileButtonAnimator.SetBool("PlayScale", false);
			UIButtonsScript.Instance.PowerUpNewOptionsButtonAnimator.SetBool("PlayScale", false);
		}
		return maxNumber;
		}

		private List<int> NumberAvailableForEachCell;
		/// <summary>
		/// Hides the help hand, lets it show again this game, and turns off the power-up buttons
		/// and their scale animation.
		/// </summary>
		private void HideHandsAndMakeButtonsNormal()
		{
			HandDisplayed = false;
			HideHands();
			UIButtonsScript.Instance.PowerUpMinusFiveButton.SetActive(false);
			UIButtonsScript.Instance.PowerUpSwitchTileButton.SetActive(false);
			UIButtonsScript.Instance.PowerUpNewOptionsButton.SetActive(false);
			UIButtonsScript.Instance.PowerUpMinusFiveButtonAnimator.SetBool("PlayScale", false);
			UIButtonsScript.Instance.PowerUpSwitchTileButtonAnimator.SetBool("PlayScale", false);
			UIButtonsScript.Instance.PowerUpNewOptionsButtonAnimator.SetBool("PlayScale", false);
		}

		/// <summary>
		/// Game over when every enabled cell holds a tile, under the same conditions as
		/// CheckIfMovePossible. The check is skipped while a merge runs.
		/// </summary>
		private void CheckIfBoardIsFull()
		{
			if(IsChecking)
			{
				return;
			}
			int isEmpty = 0;
			for (int i = 0; i < GeneratedCells.Count; i++)
			{
				for (int j = 0; j < GeneratedCells[i].Count; j++)
				{
					if (GeneratedCells[i][j].LinkedObject == null && !GeneratedCells[i][j].IsDisabled)
					{
						isEmpty = 1;
						break;
					}
				}
			}

			if(isEmpty == 0 && PopUpScript.Instance.popUpType != PopUpKind.GameOverPopUp && !IsJoiningTiles && GeneratedOptions.Length > 0 && GeneratedOptions[0] != null && GeneratedOptions[1] != null && GeneratedOptions[2] != null && !IsDisposing && !IsChecking)
			{
				Singleton<SFX>.Me.AudioPlaySFX(SFXType.LockBlockGameOver);
				PopUpScript.Instance.TextToReplace = new string[]{"X", "Y"};
				PopUpScript.Instance.TextToInsert = new string[]{Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic ? "5" : "10",Instance.CurrentFiveTileCost.ToString("n0", Singleton<GUtility>.Me.CurrentLocale)};
				PopUpScript.Instance.DisplayPopUp(PopUpKind.GameOverPopUp, "gameOver", "msgGameOver", 0f, Instance.CurrentFiveTileCost.ToString());
			}
		}

		/// <summary>
		/// Ends the game: the board animation runs as a coroutine, and the help hand is hidden at
		/// once.
		/// </summary>
		public void CallGameOverNow()
		{
			StartCoroutine(AnimateBoardAndDestroy());
			HideHands();
		}

	/// <summary>
	/// Shows the middle help hand and starts its animation; HideHands reverses both.
	/// </summary>
	void PlayHands()
	{
		LeftrightHelpHands[2].SetActive(true);
		LeftrightHelpHands[2].GetComponent<Animator>().SetBool("PlayHandMiddle", true);
	}

	public void HideHands()
	{
		LeftrightHelpHands[2].GetComponent<Animator>().SetBool("PlayHandMiddle", false);
		LeftrightHelpHands[2].SetActive(false);
	}
	
	/// <summary>
	/// Hides all three hands, skipping any that were not found.
	/// </summary>
	public void DisableHands()
	{
		if(LeftrightHelpHands[0] != null)
		{
			LeftrightHelpHands[0].SetActive(false);
		}
		if(LeftrightHelpHands[1] != null)
		{
			LeftrightHelpHands[1].SetActive(false);
		}
		if(LeftrightHelpHands[2] != null)
		{
			LeftrightHelpHands[2].SetActive(false);
		}
	}

		/// <summary>
		/// Game-over sequence. After 0.2 s it clears the options and empties the stored board and
		/// options for the mode, so the next build outside the tutorial and undo starts a random
		/// board. It then hides the power-ups, hands and popup, shrinks the board away, pays out
		/// coins and opens the game-over screen.
		/// </summary>
		private IEnumerator AnimateBoardAndDestroy()
		{
			yield return new WaitForSeconds(0.2f);
			DestroyOptionsPresent.Invoke();
			if(Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic)
			{
				Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedBoardClassic = new List<List<int>>();
				Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForClassic = new List<OptionProperties>();
			}
			else
			{
				Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForExtreme = new List<OptionProperties>();
				Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedBoardExtreme = new List<List<int>>();
			}

			UIButtonsScript.Instance.PowerUpMinusFiveButton.SetActive(false);
			UIButtonsScript.Instance.PowerUpSwitchTileButton.SetActive(false);
			UIButtonsScript.Instance.PowerUpNewOptionsButton.SetActive(false);
			UIButtonsScript.Instance.PowerUpMinusFiveButtonAnimator.SetBool("PlayScale", false);
			UIButtonsScript.Instance.PowerUpSwitchTileButtonAnimator.SetBool("PlayScale", false);
			UIButtonsScript.Instance.PowerUpNewOptionsButtonAnimator.SetBool("PlayScale", false);
			LeftrightHelpHands[0].GetComponent<Animator>().SetBool("PlayHandLeft", false);
			LeftrightHelpHands[1].GetComponent<Animator>().SetBool("PlayRightHand", false);
			LeftrightHelpHands[0].SetActive(false);
			LeftrightHelpHands[1].SetActive(false);
			PopUpScript.Instance.HidePopUp(false);
			StartCoroutine(DisposeAndDestroyCurrentCells(true));
			// Coins are the score divided by 200 in Classic or 400 otherwise, rounded down by
			// integer division: 1250 gives 6 in Classic, and 399 gives 0 in Extreme.
			var costDivisionfactor = Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic ? 200 : 400;
			var earnedcoins = (Instance.CurrentScore) / costDivisionfactor;
			Singleton<GUtility>.Me.AddInCoin(earnedcoins);
			StartCoroutine(Singleton<GameOver>.Me.BackToGameOver(CurrentScore, Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic ? Singleton<GUtilityForCellConnect2>.Me.PProgress.BestScoreClassic : Singleton<GUtilityForCellConnect2>.Me.PProgress.BestScoreExtreme));

			SingletonAuto<NotificationCentre>.Me.PostNotification(this, "GoToGameOver");
		}

    	/// <summary>
    	/// Leaves only the listed cells clickable. Keys join row and column digits as in
    	/// IndexChecked, e.g. "23" for row 2, column 3. Listed cells get their collider and full
    	/// alpha, and all others lose the collider and fade to 0.4. Disabled cells are skipped,
    	/// since in Classic their colliders were destroyed.
    	/// </summary>
    	public void EnableColliderOfOnlyOneCell(List<string> cellsToactive)
    	{
        	for (int i = 0; i < GeneratedCells.Count; i++)
			{
				for (int j = 0; j < GeneratedCells[i].Count; j++)
				{
					if(!GeneratedCells[i][j].IsDisabled)
					{
						if(cellsToactive.Contains(i.ToString() + j.ToString()))
						{
							GeneratedCells[i][j].GetComponent<CircleCollider2D>().enabled = true;
							Color ogColor = GeneratedCells[i][j].GetComponent<SpriteRenderer>().color;
							ogColor.a = 1f;
							GeneratedCells[i][j].GetComponent<SpriteRenderer>().color = ogColor;
						}
						else
						{
							GeneratedCells[i][j].GetComponent<CircleCollider2D>().enabled = false;
							Color ogColor = GeneratedCells[i][j].GetComponent<SpriteRenderer>().color;
							ogColor.a = 0.4f;
							GeneratedCells[i][j].GetComponent<SpriteRenderer>().color = ogColor;
						}
					}
				}
			}
		}
		/// <summary>
		/// Restores full alpha on every cell, disabled ones included, without touching colliders.
		/// </summary>
		public void EnableAlphaOnCells()
		{
        	for (int i = 0; i < GeneratedCells.Count; i++)
			{
				for (int j = 0; j < GeneratedCells[i].Count; j++)
				{
					Color ogColor = GeneratedCells[i][j].GetComponent<SpriteRenderer>().color;
					ogColor.a = 1f;
					GeneratedCells[i][j].GetComponent<SpriteRenderer>().color = ogColor;
				}
			}
		}
		/// <summary>
		/// Reverses EnableColliderOfOnlyOneCell: every enabled cell gets its collider and full
		/// alpha back.
		/// </summary>
		public void EnableAllCells()
		{
        	for (int i = 0; i < GeneratedCells.Count; i++)
			{
				for (int j = 0; j < GeneratedCells[i].Count; j++)
				{
					if(!GeneratedCells[i][j].IsDisabled)
					{
							GeneratedCells[i][j].GetComponent<CircleCollider2D>().enabled = true;
							Color ogColor = GeneratedCells[i][j].GetComponent<SpriteRenderer>().color;
							ogColor.a = 1f;
							GeneratedCells[i][j].GetComponent<SpriteRenderer>().color = ogColor;
					}
				}
			}
    	}
	}
}
