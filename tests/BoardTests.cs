/*
 * Plays the hex board game end to end through the engine's Runtime. The constructor puts the
 * shared static state back to known values. StartGame loads the GamePlay scene and can resume a
 * board encoded by BoardData. The tests then act with Click and Move and read the results through
 * Tile, Value, FilledCount and the game's UI singletons. StartGame must run before any helper that
 * reads BoardBehaviour.Me, because those objects exist only once the scene is loaded. The Engine
 * collection makes xUnit run this class one test at a time with the other engine test classes, so
 * no two tests touch the engine at once.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GarviZoTranslator;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;
using static Play;

// The hex board game as the start's "GamePlay" scene joins it: each test loads the scene, plays it
// with clicks on tiles and buttons, and reads what the player would see.
[Collection("Engine")]
public class BoardTests
{
    // Classic board is 5 columns x 6 rows; boards are written column by column (x outer, y inner).
    const int Columns = 5;
    /// <summary>
    /// The Rows constant sets how a board string is laid out. For example, cell (4,5) is entry 4 *
    /// 6 + 5 = 29, the last of 30 entries.
    /// </summary>
    const int Rows = 6;

    /// <summary>
    /// These settings are static and outlive a test. Each one is reset here so that a layer, paused
    /// flag or temporary unlock left by an earlier test cannot change how this one starts.
    /// </summary>
    public BoardTests()
    {
        Runtime.Reset();
        // The fixed seed makes the spawned numbers repeat from run to run, so counts such as
        // FilledCount stay the same.
        UnityEngine.Random.InitState(11);
        GameEngine.CurrentLayer = "Base";
        InputHandler.inputsEnabled = true;
        PauseBoard.IsGamePaused = false;
        ModeManager.IsExtremeTemporaryUnlocked = false;
    }

    /// <summary>Loads the gameplay scene; a board string (cells by [x,y]) and a score resume a saved game.</summary>
    static void StartGame(Dictionary<(int, int), int> cells = null, int score = 0, bool tutorialDone = true)
    {
        // The saved board and score are written after LoadScene but before any frame runs, so the
        // scene's start-up reads them as a resumed game. Without a board the game starts fresh.
        // Setting the prefs key first skips the tutorial, and the tutorial test asserts the same
        // value after the tutorial ends.
        if (tutorialDone)
        {
            PlayerPrefs.SetInt("TutorialCompleted", 5);
        }
        Runtime.LoadScene("GamePlay");
        if (cells != null)
        {
            GUtility.Me.CurPMode.BoardData = BoardData(cells, Columns, Rows);
            GUtility.Me.CurPMode.Score = score;
        }
        Runtime.Run(2f);
    }

    /// <summary>
    /// Writes every cell in column-major order, and any cell missing from the dictionary becomes
    /// "0". For example, {(0,0): 8} gives "8" followed by 29 zeros, and a value at (4,5) lands in
    /// the last entry.
    /// </summary>
    static string BoardData(Dictionary<(int, int), int> cells, int columns, int rows)
    {
        List<string> list = new List<string>();
        for (int x = 0; x < columns; x++)
        {
            for (int y = 0; y < rows; y++)
            {
                int v;
                list.Add(cells.TryGetValue((x, y), out v) ? v.ToString() : "0");
            }
        }
        return string.Join(",", list);
    }

    static TileBehaviour Tile(int x, int y)
    {
        // Takes the first TileBehaviour under the hexagon and includes inactive objects, so an
        // empty tile whose visuals are hidden is still found.
        return BoardBehaviour.Me.GetGameTile(x, y).GetComponentsInChildren<TileBehaviour>(true)[0];
    }

    static int Value(int x, int y)
    {
        return Tile(x, y).CurrentValue;
    }

    static void Move(int fx, int fy, int tx, int ty, float wait = 2f)
    {
        // The first click selects the source tile. The short 0.1 s wait lets the selection
        // register before the target click, and the wait after the target click covers the travel,
        // any merge and the spawn.
        Click("Hexagon [" + fx + "," + fy + "]/Cylinder", 0.1f);
        Click("Hexagon [" + tx + "," + ty + "]/Cylinder", wait);
    }

    static int FilledCount()
    {
        int count = 0;
        // Reads the board's own width and height rather than the Columns and Rows constants, so
        // the count also works on the extreme board. Only values above zero count as filled.
        for (int x = 0; x < BoardBehaviour.Me.GetWidth(); x++)
        {
            for (int y = 0; y < BoardBehaviour.Me.GetHeight(); y++)
            {
                count += Value(x, y) > 0 ? 1 : 0;
            }
        }
        return count;
    }

    /// <summary>A full board of distinct values (no merge can happen), with the given cells left empty.</summary>
    static Dictionary<(int, int), int> DistinctBoard(params (int, int)[] empty)
    {
        // Values start at 10 and go up by one in column-major order, skipping the empty cells. For
        // example, with (4,4) and (4,5) left empty, columns 0 to 3 take 10 to 33 and (4,3) holds
        // 37, the tile the full-board tests move. No value repeats, so no merge can happen.
        Dictionary<(int, int), int> cells = new Dictionary<(int, int), int>();
        int v = 10;
        for (int x = 0; x < Columns; x++)
        {
            for (int y = 0; y < Rows; y++)
            {
                if (!empty.Contains((x, y)))
                {
                    cells[(x, y)] = v++;
                }
            }
        }
        return cells;
    }

    /// <summary>
    /// On a fresh start the board shows the mode's FirstGenNumber tiles and the NextVals text shows
    /// three space-separated upcoming numbers.
    /// </summary>
    [Fact]
    public void ClassicGameStartsOnAFreshBoardWithTheNextNumbersShown()
    {
        StartGame();

        Assert.Equal("Game Play", GameEngine.CurrentLayer);
        Assert.Equal(GUtility.Me.CurEMode.FirstGenNumber, FilledCount());
        Assert.Equal(3, BoardBehaviour.Me.NextVals.text.Trim().Split(' ').Length);
        Assert.Equal("0", MenuOptions.Me.Score.text);
    }

    [Fact]
    public void AGameStartsOnAFreshDeviceSetToACultureWithAnotherCalendar()
    {
        // The old culture is restored in a finally block, so a failed start cannot leave the other
        // culture in place for later tests. Only the start itself runs under it, while the asserts
        // run under the usual culture.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
        try
        {
            StartGame();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        Assert.Equal("Game Play", GameEngine.CurrentLayer);
        // A fresh device starts with 200 coins. The undo and power tests count their costs down
        // from this amount.
        Assert.Equal(200, GUtility.Me.PProgress.Coins);
        Assert.Equal(GUtility.Me.CurEMode.FirstGenNumber, FilledCount());
    }

    [Fact]
    public void ANumberTravelsAlongAFreePathAndTheNextNumbersSpawn()
    {
        // Only (0,0) is filled, so the path to the far corner (4,5) is free.
        StartGame(new Dictionary<(int, int), int> { { (0, 0), 8 } });

        Move(0, 0, 4, 5);

        Assert.Equal(0, Value(0, 0));
        Assert.Equal(8, Value(4, 5));
        // The moved tile plus the three next numbers that spawn after a move with no merge.
        Assert.Equal(1 + 3, FilledCount());
        Assert.Equal(2, GUtility.Me.CurPMode.Undos.Count);
    }

    [Fact]
    public void AMoveWithNoFreePathShowsTheBlockMessageAndLeavesTheBoard()
    {
        // (0,5) is walled in by (0,4), (1,4) and (1,5).
        StartGame(new Dictionary<(int, int), int> { { (0, 4), 2 }, { (1, 4), 4 }, { (1, 5), 2 }, { (3, 1), 1 } });

        // The clicks are issued directly rather than through Move, so the test can check the
        // message 0.3 s after the blocked target click, before it hides.
        Click("Hexagon [3,1]/Cylinder", 0.1f);
        Click("Hexagon [0,5]/Cylinder", 0.3f);

        Assert.True(BoardBehaviour.Me.BlockMsgBottomParGObj.activeInHierarchy);
        Assert.Equal(Translator.GetString("blockedMove"), BoardBehaviour.Me.BlockMsgBottom.text);
        // Two more seconds let the message hide again. The board must still hold only the four
        // starting tiles, unmoved.
        Runtime.Run(2f);
        Assert.False(BoardBehaviour.Me.BlockMsgBottomParGObj.activeInHierarchy);
        Assert.Equal(1, Value(3, 1));
        Assert.Equal(0, Value(0, 5));
        Assert.Equal(4, FilledCount());
        Assert.Equal("Game Play", GameEngine.CurrentLayer);
    }

    [Fact]
    public void FourConnectedEqualNumbersMergeIntoFourTimesTheValueAndScore()
    {
        // (2,4) touches (1,4), (3,4) and (2,5).
        StartGame(new Dictionary<(int, int), int> { { (1, 4), 2 }, { (3, 4), 2 }, { (2, 5), 2 }, { (0, 0), 2 } });

        // The moved 2 becomes the fourth connected 2. The test expects 4 × 2 = 8 on the target and
        // in the score, and no spawn, since FilledCount is 1.
        Move(0, 0, 2, 4);

        Assert.Equal(8, Value(2, 4));
        Assert.Equal(1, FilledCount());
        Assert.Equal(8, GUtility.Me.Score);
        Assert.Equal("8", MenuOptions.Me.Score.text);
    }

    [Fact]
    public void ThreeConnectedEqualNumbersDoNotMergeAndTheNextNumbersSpawn()
    {
        // Only 1, 2 and 4 spawn, so the spawned numbers cannot join the 8s.
        StartGame(new Dictionary<(int, int), int> { { (1, 4), 8 }, { (3, 4), 8 }, { (0, 0), 8 } });

        // Only three 8s touch, so nothing merges. The count of 3 + 3 is the three 8s plus the
        // three spawned numbers.
        Move(0, 0, 2, 4);

        Assert.Equal(8, Value(2, 4));
        Assert.Equal(8, Value(1, 4));
        Assert.Equal(3 + 3, FilledCount());
        Assert.Equal(0, GUtility.Me.Score);
    }

    [Fact]
    public void AMergeReachingTheBonusValueCountsUpTheBonusAndClearsTheTile()
    {
        // Four 64s merge into 4 × 64 = 256, which is the bonus value here.
        StartGame(new Dictionary<(int, int), int> { { (1, 4), 64 }, { (3, 4), 64 }, { (2, 5), 64 }, { (0, 0), 64 } });
        // The reported achievements are static and cleared first, so the check below sees only
        // this move's report.
        GameCenter.ReportedAchievements.Clear();

        // The longer wait of 4 s covers the merge, the bonus count-up and the clearing of the
        // tile.
        Move(0, 0, 2, 4, 4f);

        // 256 for the merge, then the 256 tile pays its bonus of 500 and leaves the board.
        Assert.Equal(0, Value(2, 4));
        Assert.Equal(0, FilledCount());
        Assert.Equal(256 + 500, GUtility.Me.Score);
        Assert.True(GameCenter.ReportedAchievements.ContainsKey("Achi_Combination_256"));
    }

    [Fact]
    public void AFullBoardOffersThePowerUpScreen()
    {
        // Two cells free: the move fills one, the next spawn fills the last one.
        StartGame(DistinctBoard((4, 5), (4, 4)));

        // This moves the 37 at (4,3) into (4,4), and the spawn then fills the last free cells. The
        // screen still shows the starting 200 coins.
        Move(4, 3, 4, 4, 3f);

        Assert.True(ScreenPowerUps.Me.isShowed);
        Assert.Equal("EndGamePowerUps", GameEngine.CurrentLayer);
        Assert.Equal("200", ScreenPowerUps.Me.CoinsTM.text);
        Assert.Equal("-5", ScreenPowerUps.Me.RemoveCellNumberTM.text);
    }

    [Fact]
    public void NoThanksEndsTheGameAndTheGameOverScreenShowsScoreBestAndCoins()
    {
        // The saved score of 250 becomes the game's score and, with no earlier best, the best
        // score.
        StartGame(DistinctBoard((4, 5), (4, 4)), 250);
        Move(4, 3, 4, 4, 3f);

        // The 6 s wait covers the screen change and the game-over count-ups.
        Click("ScreenPowerUps/Content/" + Notifications.NoThanksPowerUpsButton, 6f);

        Assert.Equal("Game Over", GameEngine.CurrentLayer);
        Assert.Equal("250", GameOverMenu.ins.Score.text);
        Assert.Equal(250, GUtility.Me.CurPMode.BestScore);
        Assert.Contains("250", GameOverMenu.ins.BestScore.text);
        // 250 points at one coin per 100.
        Assert.Equal("2", GameOverMenu.ins.EarnedCoinTM.text);
        // The 200 starting coins plus the 2 earned coins. The saved board string is emptied, so a
        // later start cannot resume the ended game.
        Assert.Equal(202, GUtility.Me.PProgress.Coins);
        Assert.Equal(string.Empty, GUtility.Me.CurPMode.BoardData);

        // Replay must start a fresh game with the first spawn and a score of zero.
        Click("GameOverMenu/GameOverParent/Regular/ReplyGame", 3f);

        Assert.Equal("Game Play", GameEngine.CurrentLayer);
        Assert.Equal(GUtility.Me.CurEMode.FirstGenNumber, FilledCount());
        Assert.Equal(0, GUtility.Me.Score);
    }

    [Fact]
    public void UndoCostsCoinsAndRestoresTheBoardBeforeTheMove()
    {
        StartGame(new Dictionary<(int, int), int> { { (0, 0), 2 } });
        Move(0, 0, 4, 5);

        // The first undo in a game costs 50, and confirming it takes the cost from the 200
        // starting coins.
        Click("MenuOptions/GPBotRegular/UseUndo");
        Assert.Equal("Undo Menu", GameEngine.CurrentLayer);
        Assert.Equal("50", BoardBehaviour.Me.UndoCost.text);
        Click("MenuOptions/UndoConfMenu/UndoButtonYes");

        Assert.Equal(150, GUtility.Me.PProgress.Coins);
        // The board is as it was before the move: the 2 is back at (0,0) and the three spawned
        // tiles are gone.
        Assert.Equal(2, Value(0, 0));
        Assert.Equal(1, FilledCount());
        Assert.Equal("Game Play", GameEngine.CurrentLayer);
    }

    [Fact]
    public void EachUndoCostsTwiceThePreviousOne()
    {
        // The first undo is made and confirmed, and then the same move is made again, so the
        // second undo reads the doubled price.
        StartGame(new Dictionary<(int, int), int> { { (0, 0), 2 } });
        Move(0, 0, 4, 5);
        Click("MenuOptions/GPBotRegular/UseUndo");
        Click("MenuOptions/UndoConfMenu/UndoButtonYes");
        Move(0, 0, 4, 5);

        Click("MenuOptions/GPBotRegular/UseUndo");
        Assert.Equal("100", BoardBehaviour.Me.UndoCost.text);
        Click("MenuOptions/UndoConfMenu/UndoButtonYes");

        // 200 − 50 − 100 = 50 coins are left after the two undos.
        Assert.Equal(200 - 50 - 100, GUtility.Me.PProgress.Coins);
    }

    [Fact]
    public void RemoveTilesCostsCoinsAndClearsFiveTiles()
    {
        // Fills columns 0 and 4 with 1, 2 and 4 in turn, with column 4 shifted by one place, so no
        // two vertical neighbours in a column are equal and nothing merges on load. That gives 12
        // tiles, enough for the power to run.
        Dictionary<(int, int), int> cells = new Dictionary<(int, int), int>();
        int[] values = { 1, 2, 4 };
        for (int y = 0; y < Rows; y++)
        {
            cells[(0, y)] = values[y % 3];
            cells[(4, y)] = values[(y + 1) % 3];
        }
        StartGame(cells);

        Click("MenuOptions/GPBotRegular/UserPower");
        Assert.Equal("Power Up", GameEngine.CurrentLayer);
        Assert.Equal("100", BoardBehaviour.Me.PowerCost.text);
        Click("MenuOptions/PowerConfMenu/PowerUpYes");

        // The power costs 100 of the 200 coins and leaves 12 − 5 = 7 tiles.
        Assert.Equal(100, GUtility.Me.PProgress.Coins);
        Assert.Equal(12 - 5, FilledCount());
    }

    [Fact]
    public void RemoveTilesNeedsSevenClearableTiles()
    {
        // Only three tiles are on the board, below the number the popup asks for. The power is
        // refused before any coins are taken.
        StartGame(new Dictionary<(int, int), int> { { (0, 0), 1 }, { (0, 2), 2 }, { (0, 4), 4 } });

        Click("MenuOptions/GPBotRegular/UserPower");

        Assert.Equal("Custom Popup", GameEngine.CurrentLayer);
        Assert.Contains("7", GUtility.Me.CustMessageTT.GetComponent<TextMesh>().text);
        Assert.Equal(200, GUtility.Me.PProgress.Coins);
    }

    [Fact]
    public void TooFewCoinsForAnUndoLeadToTheStore()
    {
        StartGame(new Dictionary<(int, int), int> { { (0, 0), 8 } });
        // Coins are set after the start, so the 10 coins are below the 50 an undo costs.
        GUtility.Me.PProgress.Coins = 10;
        Move(0, 0, 4, 5);

        Click("MenuOptions/GPBotRegular/UseUndo");
        Click("MenuOptions/UndoConfMenu/UndoButtonYes");
        Assert.Equal("Custom Popup", GameEngine.CurrentLayer);
        // Accepting the popup opens the store with the undo power as its origin. The coins and the
        // moved 8 stay as they were.
        Click("GUtility/CustPopup/CustomPopupYes", 2f);

        Assert.True(StoreMenu.ins.isOpen);
        Assert.Equal(StoreOrigan.UndoPower, GUtility.Me.StoreVia);
        Assert.Equal(10, GUtility.Me.PProgress.Coins);
        Assert.Equal(8, Value(4, 5));
    }

    [Fact]
    public void TheRestartPopupRestartsTheGame()
    {
        // The merge gives a score of 8, so the restart can be checked against a nonzero best
        // score.
        StartGame(new Dictionary<(int, int), int> { { (1, 4), 2 }, { (3, 4), 2 }, { (2, 5), 2 }, { (0, 0), 2 } });
        Move(0, 0, 2, 4);
        Assert.Equal(8, GUtility.Me.Score);

        Click("MenuOptions/GPTopOption/RestartGame");
        Assert.Equal("RestartGamePopup", GameEngine.CurrentLayer);
        Click("RestartGamePopup/Content/RestartOKButton", 3f);

        Assert.Equal("Game Play", GameEngine.CurrentLayer);
        Assert.Equal(0, GUtility.Me.Score);
        // The restart keeps the best score of 8 while it resets the score and spawns a fresh
        // board.
        Assert.Equal(8, GUtility.Me.CurPMode.BestScore);
        Assert.Equal(GUtility.Me.CurEMode.FirstGenNumber, FilledCount());
        Assert.False(RestartGamePopup.Me.IsShowed());
    }

    [Fact]
    public void ExtremePlaysOnItsOwnBoardAndSettings()
    {
        StartGame();

        // Extreme is started from a running classic game, and three seconds let its board be
        // built.
        GUtility.Me.StartExtremeMode();
        Runtime.Run(3f);

        Mode extreme = GUtility.Me.CurEMode;
        Assert.Equal(GameModes.Challenge, extreme.ModeName);
        // The extreme board has a different shape: hexagon [4,4] exists but [4,5] does not. It
        // also shows four next numbers instead of three.
        Assert.NotNull(GameObject.Find("Hexagon [4,4]/Cylinder"));
        Assert.Null(GameObject.Find("Hexagon [4,5]/Cylinder"));
        Assert.Equal(extreme.FirstGenNumber, FilledCount());
        Assert.Equal(4, BoardBehaviour.Me.NextVals.text.Trim().Split(' ').Length);
    }

    [Fact]
    public void ScoringPastTheUnlockScoreUnlocksExtremeOnTheMainMenu()
    {
        // The saved score starts at 9500, so the merge and bonus worth 756 lift it to 10256. The
        // test first checks that extreme is still locked.
        StartGame(new Dictionary<(int, int), int> { { (1, 4), 64 }, { (3, 4), 64 }, { (2, 5), 64 }, { (0, 0), 64 } }, 9500);
        Assert.False(ModeManager.IsExtremeModeUnlocked);

        Move(0, 0, 2, 4, 4f);
        Assert.True(ModeManager.IsExtremeModeUnlocked);

        // Goes back to the main menu through the options, so the mode chooser there can show the
        // extreme board as unlocked.
        Click("MenuOptions/GPTopRegular/ShowOption");
        Click("MenuOptions/GPTopOption/GoToHome", 4f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("MainMenu/MainMenuParent/ModeChooser/Boards/ExtremeBoard/Unlocked"));
    }

    [Fact]
    public void ScoringPastTheUnlockScoreWhileExtremeIsUnlockedForTheMatchUnlocksItForGood()
    {
        StartGame(new Dictionary<(int, int), int> { { (1, 4), 64 }, { (3, 4), 64 }, { (2, 5), 64 }, { (0, 0), 64 } }, 9500);
        // As unlocking extreme with coins leaves it for the current match.
        ModeManager.IsExtremeTemporaryUnlocked = true;

        // With the temporary unlock already set, reaching the score must still store a lasting
        // unlock, and the prefs key is checked too.
        Move(0, 0, 2, 4, 4f);

        Assert.True(ModeManager.IsExtremePersistentUnlocked);
        Assert.Equal(5, AppleTVPrefs.GetInt("ExtremeModeUnlocked"));
    }

    [Fact]
    public void TheTutorialRunsOnFirstPlayAndItsEndPopupStartsAClassicGame()
    {
        // Without the completed-tutorial key the scene starts in tutorial state. The moves below
        // follow the board the tutorial lays out, and the asserted values check the merges it
        // expects along the way.
        StartGame(tutorialDone: false);
        Assert.Equal(GamePlayState.Tutorial, GUtility.Me.GameStatus);

        Move(2, 1, 2, 4);
        Move(4, 1, 2, 3, 3f);
        Assert.Equal(4, Value(2, 3));
        Move(4, 5, 2, 2, 4f);
        Assert.Equal(16, Value(2, 2));
        Move(4, 3, 3, 1);
        Move(3, 1, 0, 5);
        Assert.Equal(2, Value(3, 1));
        Move(3, 1, 4, 0, 3f);

        // The last tutorial move opens the end popup. Closing it writes the completed key and
        // starts a normal classic game with a fresh spawn.
        Assert.Equal("TutorialEndPopup", GameEngine.CurrentLayer);
        Click("TutorialEndPopup/Content/" + Notifications.TutorialEndPopupClose, 3f);

        Assert.Equal(5, PlayerPrefs.GetInt("TutorialCompleted"));
        Assert.False(GUtility.Me.PProgress.IsTutorial);
        Assert.Equal(GamePlayState.Gameplay, GUtility.Me.GameStatus);
        Assert.Equal(GUtility.Me.CurEMode.FirstGenNumber, FilledCount());
    }

    [Fact]
    public void QuittingMidGameAndStartingAgainResumesTheBoardAndScore()
    {
        // The merge makes a 256, whose bonus clears it just before the quit: it must not pay again.
        StartGame(new Dictionary<(int, int), int> { { (1, 4), 64 }, { (3, 4), 64 }, { (2, 5), 64 }, { (0, 0), 64 }, { (4, 0), 1 } });
        // The score of 756 is reached before the quit. The 1 at (4,0) gives the resumed board a
        // tile to check.
        Move(0, 0, 2, 4, 4f);
        // The data path is read before Quit, and Reset reuses it, so the new start reads the same
        // saved files.
        string dataPath = Runtime.DataPath;
        Runtime.Quit();

        Runtime.Reset(dataPath);
        Runtime.LoadScene("GamePlay");
        Runtime.Run(2f);

        // The extra three seconds are where a second bonus payout would appear. The score must
        // still be 756.
        Runtime.Run(3f);
        Assert.Equal(0, Value(2, 4));
        Assert.Equal(1, Value(4, 0));
        Assert.Equal(256 + 500, GUtility.Me.Score);
        Assert.Equal("756", MenuOptions.Me.Score.text);
    }

    [Fact]
    public void TheAutosaveRunsOnAfterSavingUnderTheStoreAndItsBoardResumes()
    {
        StartGame(new Dictionary<(int, int), int> { { (0, 0), 8 } });
        // The store stays open for 60 s, so an autosave happens under it. Then the store is closed
        // and a move is made, and a second 60 s wait gives the autosave time to save the moved
        // board.
        Click("MenuOptions/GPTopRegular/OpenStore", 2f);
        Assert.True(StoreMenu.ins.isOpen);
        Runtime.Run(60f);
        Click("CloseStore", 2f);
        Move(0, 0, 4, 5);
        Runtime.Run(60f);

        // No quit: a new start finds what the autosave wrote.
        string dataPath = Runtime.DataPath;
        // Reset reuses the data path without calling Quit, so only what the autosave wrote can
        // bring back the moved 8.
        Runtime.Reset(dataPath);
        Runtime.LoadScene("GamePlay");
        Runtime.Run(2f);

        Assert.Equal(0, Value(0, 0));
        Assert.Equal(8, Value(4, 5));
    }
}
