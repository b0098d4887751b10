/*
 * Plays the second hex game through the CellConnect2 scene. Each test has its own temporary data
 * folder, so saved progress never passes from one test to another. Start resets the engine on that
 * folder and loads the scene. Its callback then writes the saved board, tray and scores, and these
 * are read when the board is built. Board, Piece, Tray and FullBoard build that saved progress.
 * Drop, Click and Runtime.Click act on the scene, while Value, Tiles and Slot read the board and
 * the tray back. Tests that quit and restart reuse the same folder, so the reload finds what the
 * first run saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CellConnect2;
using GarviZoTranslator;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;
using static Play;

// The second hex game as the start's "CellConnect2" scene runs it: a board and tray given as saved
// progress, pieces pressed, dragged and released with the mouse, buttons clicked.
[Collection("Engine")]
public class CellConnect2Tests : IDisposable
{
    /// <summary>
    /// The folder name gets a fresh Guid in the "N" format, which has 32 hex digits and no dashes.
    /// xUnit builds a new instance for every test, so every test gets its own folder.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "cc2-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// The runtime is not reset here, since Start does that on this test's folder. Dispose resets
    /// it after the test.
    /// </summary>
    public CellConnect2Tests()
    {
        InputHandler.inputsEnabled = true;
        GameEngine.CurrentLayer = "Base";
        Translator.UseLanguage("English");
    }

    public void Dispose()
    {
        Runtime.Reset();
    }

    static GUtilityForCellConnect2 GU2 { get { return Singleton<GUtilityForCellConnect2>.Me; } }
    static GamePlayScriptCellConnect2 Gps { get { return GamePlayScriptCellConnect2.Instance; } }

    /// <summary>Loads the scene (fresh engine on this test's data folder) and lets setup change the
    /// progress read when the board is built.</summary>
    void Start(Action<CellConnect2.PlayerPrefrence> setup = null)
    {
        // IsTutorial is cleared before the setup runs, so a setup may turn it back on. The run of
        // 3 s after the setup builds the board from the progress as changed.
        Runtime.Reset(data);
        Runtime.LoadScene("CellConnect2");
        GU2.PProgress.IsTutorial = false;
        setup?.Invoke(GU2.PProgress);
        Runtime.Run(3f);
    }

    /// <summary>A classic game resumed on the board and tray given.</summary>
    void Start(List<List<int>> board, params OptionProperties[] tray)
    {
        // Only the classic board and tray are set, and the scores and flags keep their defaults.
        Start(p =>
        {
            p.SavedBoardClassic = board;
            Tray(p, tray);
        });
    }

    /// <summary>A classic game resumed on a full board but cell (2,2) (numbers from 2^lowest up) with a
    /// tray of two- and three-cell pieces: no piece fits. The powers' help was seen before.</summary>
    void StartStuck(int lowest = 0, int score = 0)
    {
        // A board of size 6 has 36 cells. Minus the two off corners and the free cell at (2,2),
        // that leaves 33 tiles. The tray pieces cover slots 0 and 2, slots 0 and 2, and slots 0, 2
        // and 4, so each needs at least two cells, and the one free cell fits none of them.
        // Setting IsPowerHelpPopUpCalled keeps the first-time powers help from covering the
        // game-over offer.
        Start(p =>
        {
            p.SavedBoardClassic = FullBoard(6, lowest, (2, 2));
            p.SavedClassicScore = score;
            p.IsPowerHelpPopUpCalled = true;
            Tray(p, Piece(0, 0, -1, 0, -1, -1, -1), Piece(1, 1, -1, 1, -1, -1, -1), Piece(2, 2, -1, 2, -1, 2, -1));
        });
    }

    /// <summary>A board from rows of characters: '.' empty, '0'..'9','a' a colour index (number 1, 2, 4, ...).</summary>
    static List<List<int>> Board(params string[] rows)
    {
        // Each character is parsed as a hex digit, so 'a' is 10, and '.' becomes −1 for an empty
        // cell. For example, "3" is colour 3, which shows as 8.
        return rows.Select(r => r.Select(c => c == '.' ? -1 : Convert.ToInt32(c.ToString(), 16)).ToList()).ToList();
    }

    static string[] Empty(int size)
    {
        return Enumerable.Repeat(new string('.', size), size).ToArray();
    }

    /// <summary>A tray piece: colour per hex slot 0..5 (-1 empty); one colour alone is a single centred cell.</summary>
    static OptionProperties Piece(int slot, params int[] colours)
    {
        // Passing a single colour expands it to slot 0 with the other five slots empty. Empty
        // slots get the position (−1, −1, −1), a one-cell piece sits at the centre, and other
        // pieces use the fixed hex slot offsets. For example, Piece(1, 0, −1, 1, −1, −1, −1) is a
        // tray piece in slot 1, with colour 0 at hex slot 0 and colour 1 at hex slot 2.
        OptionProperties p = new OptionProperties { IndexOfPosition = slot };
        if (colours.Length == 1)
        {
            colours = new[] { colours[0], -1, -1, -1, -1, -1 };
        }
        p.NumberOfCells = colours.Count(c => c != -1);
        for (int k = 0; k < 6; k++)
        {
            p.ColorIndexesAtPosition.Add(colours[k]);
            p.ColorObjectsPositions.Add(colours[k] == -1 ? new Vector3(-1, -1, -1) : p.NumberOfCells == 1 ? Vector3.zero : OptionScript.Positions[k]);
        }
        return p;
    }

    static void Tray(CellConnect2.PlayerPrefrence p, params OptionProperties[] pieces)
    {
        p.OptionsForClassic = pieces.ToList();
    }

    static string Value(int i, int j)
    {
        GameObject tile = Gps.GeneratedCells[i][j].LinkedObject;
        // Returns null for an empty cell, and otherwise the text of the tile's number. Tests
        // compare the number as shown, such as "8" for colour 3.
        return tile == null ? null : tile.transform.GetChild(0).GetComponent<exSpriteFont>().text;
    }

    static int Tiles()
    {
        return Gps.GeneratedCells.Sum(row => row.Count(c => c.LinkedObject != null));
    }

    static GameObject Slot(int i)
    {
        return Gps.GeneratedOptions[i];
    }

    /// <summary>Drags a tray piece so that its hex slot k (the centre for a single cell) lands on
    /// cell (i, j): press, move in steps, hold while it follows the finger, release.</summary>
    static void Drop(GameObject piece, int i, int j, int k = -1)
    {
        Camera cam = Gps.GamePlayCamera;
        // Moves the target back by hex slot k's offset, scaled by 1.35, so that slot k and not the
        // piece centre lands on cell (i, j). With k < 0 the piece centre is used.
        Vector3 centre = Gps.GeneratedCells[i][j].transform.position - (k < 0 ? Vector3.zero : OptionScript.Positions[k] * 1.35f);
        // The release point lies this far below the target centre: 3.25 world units on the extreme
        // board and 1.5 otherwise.
        float offset = GU2.CurrentGamePlayMode == GamePlayModes.Extreme ? 3.25f : 1.5f;
        Vector3 from = cam.WorldToScreenPoint(piece.transform.position);
        Vector3 to = cam.WorldToScreenPoint(new Vector3(centre.x, centre.y - offset, 0f));
        // Presses, waits one frame and moves in ten steps, one frame each, so the game sees a drag
        // and not a tap. The hold of 0.5 s before the release lets the piece reach the finger, and
        // the 2 s after it cover any placement, merge or return.
        Runtime.Press(null, from);
        Runtime.Frame();
        for (int s = 1; s <= 10; s++)
        {
            Runtime.MovePointer(Vector3.Lerp(from, to, s / 10f));
            Runtime.Frame();
        }
        Runtime.Run(0.5f);
        Runtime.Release(null, to);
        Runtime.Run(2f);
    }

    /// <summary>Every cell filled with 1, 2, 4 or 8 (times 2^lowest) so that no two neighbours are equal, except the cells listed free.</summary>
    static List<List<int>> FullBoard(int size, int lowest, params (int, int)[] free)
    {
        // Fills the board row by row. Each cell compares itself with every earlier cell by the hex
        // distance formula, where odd columns sit 0.77 higher. A cell counts as a neighbour when
        // it is closer than 1.6, and the new cell takes the lowest colour from lowest to lowest +
        // 3 that no earlier neighbour holds. For example, cell (0,1) against (0,0) gives dx =
        // −1.35 and dy = −0.77, a squared distance of 2.42 against 2.56, so they are neighbours.
        // Cell (1,0) against (0,1) gives dy = 2.32, so they are not.
        List<List<int>> board = new List<List<int>>();
        for (int i = 0; i < size; i++)
        {
            board.Add(new List<int>());
            for (int j = 0; j < size; j++)
            {
                HashSet<int> taken = new HashSet<int>();
                for (int a = 0; a <= i; a++)
                {
                    for (int b = 0; b < size && (a < i || b < j); b++)
                    {
                        float dx = 1.35f * (b - j), dy = 1.55f * (i - a) + 0.77f * (b % 2 - j % 2);
                        if (dx * dx + dy * dy < 1.6f * 1.6f)
                        {
                            taken.Add(board[a][b]);
                        }
                    }
                }
                board[i].Add(Enumerable.Range(lowest, 4).First(c => !taken.Contains(c)));
            }
        }
        // The two corner cells of the classic board are off; a saved board never fills them.
        board[size - 1][0] = board[0][size - 1] = -1;
        // The free cells are cleared after the colours are chosen, so the cells around them keep
        // the colours chosen with them in place.
        foreach ((int, int) f in free)
        {
            board[f.Item1][f.Item2] = -1;
        }
        return board;
    }

    [Fact]
    public void ClassicGameStartsWithARandomBoardAndATrayOfThreePieces()
    {
        Start();

        // A fresh classic game has six rows with 1 to 10 spawned tiles. The tray holds three
        // pieces of one to three cells each, placed at x = −3, 0 and 3 on the line y = −5.9.
        Assert.Equal(6, Gps.GeneratedCells.Count);
        Assert.InRange(Tiles(), 1, 10);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal((i + 1) + "_Option", Slot(i).name);
            Assert.InRange(Slot(i).GetComponent<OptionScript>().CellsIncluded.Count, 1, 3);
            Assert.Equal(new Vector3(-3f + 3f * i, -5.9f, 0f), Slot(i).transform.position);
        }
        Assert.Equal(ScreenType.GamePlay, GU2.ActiveScreen);
        Assert.Equal(3, GU2.PProgress.OptionsForClassic.Count);
    }

    [Fact]
    public void APieceDroppedOnFreeCellsIsPlacedAndOnATileGoesBack()
    {
        Start(Board("......", "......", "..3...", "......", "......", "......"), Piece(0, 1), Piece(1, 0, -1, 1, -1, -1, -1), Piece(2, 2));
        GameObject single = Slot(0);

        // Cell (2,2) already holds a tile, so the single piece must come back unchanged to slot 0
        // at its home position.
        Drop(single, 2, 2);
        Assert.Equal("8", Value(2, 2));
        Assert.Same(single, Slot(0));
        Assert.Equal(new Vector3(-3f, -5.9f, 0f), single.transform.position);

        // On a free cell the piece is placed and destroyed. Unity's == null is true for a
        // destroyed object. A new piece takes slot 0 under the same name, and the undo list holds
        // 3 entries.
        Drop(single, 3, 3);
        Assert.Equal("2", Value(3, 3));
        Assert.True(single == null);
        Assert.Equal("1_Option", Slot(0).name);
        Assert.Equal(3, Gps.UndoOptions.Count);
    }

    [Fact]
    public void ATwoCellPieceLandsOnTwoNeighbourCellsAndTheTrayShiftsTowardsTheRight()
    {
        Start(Board(Empty(6)), Piece(0, 1), Piece(1, 0, -1, 1, -1, -1, -1), Piece(2, 2));
        GameObject first = Slot(0);

        // Using k = 0 puts the piece's hex slot 0 with colour 0 on (3,2). Its hex slot 2 with
        // colour 1 then lands on (3,3), shown as "1" and "2".
        Drop(Slot(1), 3, 2, 0);

        Assert.Equal("1", Value(3, 2));
        Assert.Equal("2", Value(3, 3));
        // Slot 1 was used, so the piece that was in slot 0 moves to slot 1, takes its name
        // "2_Option" and moves to the middle position at x = 0.
        Assert.Same(first, Slot(1));
        Assert.Equal("2_Option", first.name);
        Assert.Equal(new Vector3(0f, -5.9f, 0f), first.transform.position);
    }

    [Fact]
    public void ATapTurnsAPieceOneSlotClockwise()
    {
        Start(Board(Empty(6)), Piece(0, 1), Piece(1, 0, -1, 1, -1, -1, -1), Piece(2, 2));
        OptionScript piece = Slot(1).GetComponent<OptionScript>();
        GameObject a = piece.ObjectsAtPositions[0], b = piece.ObjectsAtPositions[2];

        // A tap with no drag rotates the piece. Both cells move one slot on, from 0 to 1 and from
        // 2 to 3, and the ring moves with them.
        Runtime.Click(Slot(1));
        Runtime.Run(0.5f);

        Assert.Same(a, piece.ObjectsAtPositions[1]);
        Assert.Same(b, piece.ObjectsAtPositions[3]);
        Assert.Equal(OptionScript.Positions[1], a.transform.localPosition);
        Assert.Equal(new Vector3(0.08f, 0.19f, 0f), piece.MyRing.transform.localPosition);
    }

    [Fact]
    public void ThreeEqualNeighboursMergeIntoTheirDoubleTwiceAndScoreIt()
    {
        Start(Board("0.....", "0.....", "......", "......", "......", "......"), Piece(0, 0), Piece(1, 2), Piece(2, 2));

        // Dropping a 1 at (2,0) makes three connected 1s, since (0,0) and (1,0) hold colour 0. The
        // cells at the ends empty, and (2,0) ends at 4 with a score of 4.
        Drop(Slot(0), 2, 0);

        Assert.Null(Value(0, 0));
        Assert.Null(Value(1, 0));
        Assert.Equal("4", Value(2, 0));
        Assert.Equal(4, Gps.CurrentScore);
        Assert.Equal("4", Gps.ScoreText.text);
    }

    [Fact]
    public void EqualNumbersThatAreNotHexNeighboursDoNotMerge()
    {
        // (0,1) sits in a raised column: it touches (1,1) but not (1,0) or (2,1).
        Start(Board(".0....", "......", ".0....", "......", "......", "......"), Piece(0, 0), Piece(1, 2), Piece(2, 2));

        // The dropped 1 at (1,0) touches neither of the other 1s, so all three stay and the score
        // stays at zero.
        Drop(Slot(0), 1, 0);

        Assert.Equal("1", Value(0, 1));
        Assert.Equal("1", Value(1, 0));
        Assert.Equal("1", Value(2, 1));
        Assert.Equal(0, Gps.CurrentScore);
    }

    [Fact]
    public void ClassicCashesInTilesOf256AndMoreForABonus()
    {
        Start(Board("7.....", "7.....", "......", "......", "......", "......"), Piece(0, 7), Piece(1, 2), Piece(2, 2));

        // Three colour-7 tiles merge at (2,0), and the tile of 256 or more that results is cashed
        // in. The extra run of 2 s lets the cash-in finish, so the cell is empty, the score is
        // 2500 and it is also the best classic score.
        Drop(Slot(0), 2, 0);
        Runtime.Run(2f);

        Assert.Null(Value(2, 0));
        Assert.Equal(2500, Gps.CurrentScore);
        Assert.Equal(2500, GU2.PProgress.BestScoreClassic);
    }

    [Fact]
    public void ExtremePlaysOnAnEightByEightBoardAndCashesIn2048()
    {
        // The classic board holds three 1s in the first column next to 2s, so the board is still
        // merging when the switch is pressed at 3 s. The extreme board and tray are saved too, so
        // the second switch resumes them.
        Start(p =>
        {
            p.SavedBoardClassic = Board("022...", "02....", "0.....", "......", "......", "......");
            p.SavedBoardExtreme = Board("........", "........", "........", "........", "9.......", "9.......", "........", "........");
            p.OptionsForExtreme = new List<OptionProperties> { Piece(0, 9), Piece(1, 2), Piece(2, 2) };
        });

        // At 3 s the 4 merged from the three 1s is joining the 4s beside it: no switch then.
        Click("GameplayOptions/SwitchMode", 3f);
        Assert.Equal(GamePlayModes.Classic, GU2.CurrentGamePlayMode);
        Click("GameplayOptions/SwitchMode", 3f);

        Assert.Equal(GamePlayModes.Extreme, GU2.CurrentGamePlayMode);
        Assert.Equal(8, Gps.GeneratedCells.Count);
        Assert.All(Gps.GeneratedCells, row => Assert.Equal(8, row.Count));
        // The extreme board is 8 × 8 with a larger camera size and larger tray pieces.
        Assert.Equal(10.3f, Gps.GamePlayCamera.orthographicSize);
        Assert.Equal(new Vector3(1.341146f, 1.341146f, 1.341146f), Slot(1).transform.localScale);

        // The 9 dropped at (6,0) joins the 9s at (4,0) and (5,0). The extreme board cashes the
        // resulting tile in for a score of 10000.
        Drop(Slot(0), 6, 0);
        Runtime.Run(2f);

        Assert.Null(Value(6, 0));
        Assert.Equal(10000, Gps.CurrentScore);
    }

    [Fact]
    public void ClearTilesPowerTakesCoinsAndRemovesTheFiveSmallestTiles()
    {
        // The eight tiles are 1, 2 and 4 in row 0, 8, 1 and 2 in row 2, and 32 and 64 in row 4.
        // Removing the five smallest, which are 1, 1, 2, 2 and 4, leaves 8 at (2,0), 32 at (4,0)
        // and 64 at (4,2).
        Start(Board("0.1.2.", "......", "3.0.1.", "......", "5.6...", "......"), Piece(0, 0), Piece(1, 2), Piece(2, 2));
        Singleton<GUtility>.Me.PProgress.Coins = 1000;

        Click("ClearFiveTilesPopUp");
        Assert.Equal(PopUpKind.PowerUpMinusFive, PopUpScript.Instance.popUpType);
        Click("OkayButton", 4f);

        // The first use costs 50 coins, and the price for the next use rises to 100.
        Assert.Equal(950, Singleton<GUtility>.Me.PProgress.Coins);
        Assert.Equal(100, Gps.CurrentFiveTileCost);
        Assert.Equal(3, Tiles());
        Assert.Equal("8", Value(2, 0));
        Assert.Equal("32", Value(4, 0));
        Assert.Equal(3, GU2.PProgress.SavedBoardClassic.Sum(r => r.Count(c => c != -1)));
    }

    [Fact]
    public void APowerWithoutEnoughCoinsOpensTheStore()
    {
        // With 10 coins the power is refused before it acts. All six tiles remain and the store
        // screen opens.
        Start(Board("0.1.2.", "......", "3.0.1.", "......", "......", "......"));
        Singleton<GUtility>.Me.PProgress.Coins = 10;

        Click("ClearFiveTilesPopUp");
        Click("OkayButton", 2f);

        Assert.Equal(10, Singleton<GUtility>.Me.PProgress.Coins);
        Assert.Equal(6, Tiles());
        Assert.Equal(ScreenType.StoreScreen, GU2.ActiveScreen);
    }

    [Fact]
    public void SwitchTilePowerMovesOneTileToAFreeCell()
    {
        Start(Board("3.....", "......", "......", "......", "......", "......"));
        Singleton<GUtility>.Me.PProgress.Coins = 1000;

        Click("SwitchTileButtonPopUp");
        Click("OkayButton", 4f);
        // The coins are taken when the power is accepted, before a tile is chosen. The first use
        // costs 250, and the next one is priced at 500.
        Assert.Equal(750, Singleton<GUtility>.Me.PProgress.Coins);
        Click("Cell_00");
        Click("Cell_44", 2f);

        Assert.Null(Value(0, 0));
        Assert.Equal("8", Value(4, 4));
        // The move is written straight into the saved classic board, so colour 3 now sits at
        // [4][4].
        Assert.Equal(3, GU2.PProgress.SavedBoardClassic[4][4]);
        Assert.Equal(500, Gps.CurrentSwitchTileCost);
    }

    [Fact]
    public void NewPiecesPowerReplacesTheWholeTray()
    {
        // An empty list stands for an empty saved board. All three pieces are replaced, so the old
        // objects are destroyed and new ones take each slot under the same names.
        Start(new List<List<int>>(), Piece(0, 0), Piece(1, 2), Piece(2, 2));
        Singleton<GUtility>.Me.PProgress.Coins = 1000;
        GameObject[] before = Gps.GeneratedOptions.ToArray();

        Click("GenerateOptionSetsPopUp");
        Click("OkayButton", 2f);

        Assert.Equal(950, Singleton<GUtility>.Me.PProgress.Coins);
        for (int i = 0; i < 3; i++)
        {
            Assert.True(before[i] == null);
            Assert.True(Slot(i) != null);
            Assert.Equal((i + 1) + "_Option", Slot(i).name);
        }
        Assert.Equal(100, Gps.CurrentNewSetsCost);
    }

    [Fact]
    public void UndoPowerPutsBackTheBoardTrayAndScoreOfBeforeTheLastMove()
    {
        // The first drop turns three 1s into a 4 at (2,0), for a score of 4. The second drop puts
        // colour 2, a 4, at (1,0), and it joins the 4s at (2,0) and (3,0) to make 16, for a score
        // of 4 + 16 = 20.
        Start(Board("0.....", "0.....", "......", "2.....", "......", "......"), Piece(0, 0), Piece(1, 1), Piece(2, 2));
        Singleton<GUtility>.Me.PProgress.Coins = 1000;
        Drop(Slot(0), 2, 0);
        Drop(Slot(2), 1, 0);
        Assert.Equal("16", Value(1, 0));
        Assert.Equal(20, Gps.CurrentScore);

        Click("UndoButtonPopUp");
        Click("OkayButton", 3f);

        // The undo costs 50 and empties the undo list. The board returns to how it was after the
        // first drop, and the third tray piece shows its 4 again.
        Assert.Equal(950, Singleton<GUtility>.Me.PProgress.Coins);
        Assert.Equal(100, Gps.CurrentUndoCost);
        Assert.Empty(Gps.UndoOptions);
        AsBeforeTheLastMove();

        // Right after the undo the player opens the store and leaves the app; the next start resumes the undone game.
        Click("GoToStore");
        // The app is paused before the quit, just as when the player leaves it, and Reset on the
        // same folder reloads what was saved at that point.
        Runtime.Pause(true);
        Runtime.Quit();
        Runtime.Reset(data);
        Runtime.LoadScene("CellConnect2");
        Runtime.Run(3f);
        AsBeforeTheLastMove();

        // This local function runs twice, once after the undo and once after the restart. It also
        // checks the score stored in PlayerPrefs, so the restart is not passing just because the
        // score was rebuilt from the board.
        void AsBeforeTheLastMove()
        {
            Assert.Null(Value(1, 0));
            Assert.Equal("4", Value(2, 0));
            Assert.Equal("4", Value(3, 0));
            Assert.Equal(4, Gps.CurrentScore);
            Assert.Equal(4, PlayerPrefs.GetInt("BlockLockScore"));
            Assert.Equal("4", Slot(2).GetComponent<OptionScript>().CellsIncluded[0].transform.GetChild(0).GetComponent<exSpriteFont>().text);
        }
    }

    [Fact]
    public void WhenNoPieceFitsTheGameOffersToContinueForCoins()
    {
        // The game-over offer must be showing as soon as the stuck board loads. The coins are set
        // after the start, so paying with Okay takes 50 and clears five of the 33 tiles.
        StartStuck();
        Singleton<GUtility>.Me.PProgress.Coins = 1000;

        Assert.Equal(PopUpKind.GameOverPopUp, PopUpScript.Instance.popUpType);
        Click("OkayButton", 4f);

        Assert.Equal(950, Singleton<GUtility>.Me.PProgress.Coins);
        Assert.Equal(33 - 5, Tiles());
        Assert.Equal(100, Gps.CurrentFiveTileCost);
    }

    [Fact]
    public void ContinuingWithTooFewSmallTilesSpendsTheCoinsAndOffersTheEndAgain()
    {
        // With lowest = 7, every tile is at least 128. Continuing still takes 50 coins, but no
        // tile is cleared. The tile-count message shows, and after 3 s the game-over offer is back
        // and the popup flag is set.
        StartStuck(7);
        Singleton<GUtility>.Me.PProgress.Coins = 1000;

        Click("OkayButton", 1.5f);
        Assert.Equal("notEnoughTile", PopUpScript.Instance.MessageTT.key);
        Runtime.Run(3f);

        Assert.Equal(950, Singleton<GUtility>.Me.PProgress.Coins);
        Assert.Equal(33, Tiles());
        Assert.Equal(PopUpKind.GameOverPopUp, PopUpScript.Instance.popUpType);
        Assert.True(UIButtonsScript.IsPopup);
    }

    [Fact]
    public void ClosingTheTooFewTilesMessageJustBeforeTheEndIsOfferedAgainLeavesTheOfferShowing()
    {
        StartStuck(7);
        Singleton<GUtility>.Me.PProgress.Coins = 1000;

        // The click comes at 1.75 s, a little later than in the test before. Closing the message
        // then overlaps with the offer coming back, and the offer must still be visible with its
        // own text.
        Click("OkayButton", 1.75f);
        Assert.Equal("notEnoughTile", PopUpScript.Instance.MessageTT.key);
        // The move check offers the end again while this message is still hiding.
        Click("OkayButton", 3f);

        Assert.Equal(PopUpKind.GameOverPopUp, PopUpScript.Instance.popUpType);
        Assert.True(PopUpScript.Instance.transform.Find("PopUp").gameObject.activeSelf);
        Assert.Equal("msgGameOver", PopUpScript.Instance.MessageTT.key);
    }

    [Fact]
    public void ANearlyFullBoardHighlightsThePowersInEveryGameAfterTheFirstHelp()
    {
        // Five free cells on the board of 36 leave 29 tiles, which is nearly full. Because the
        // help was already seen, the powers are highlighted and no help popup is shown.
        Start(p =>
        {
            p.SavedBoardClassic = FullBoard(6, 0, (1, 1), (1, 4), (3, 1), (3, 4), (4, 2));
            p.IsPowerHelpPopUpCalled = true;
            Tray(p, Piece(0, 0), Piece(1, 1), Piece(2, 2));
        });

        Assert.True(UIButtonsScript.Instance.PowerUpMinusFiveButton.activeSelf);
        Assert.True(UIButtonsScript.Instance.PowerUpSwitchTileButtonAnimator.GetBool("PlayScale"));
        Assert.NotEqual(PopUpKind.PowerUpHelp, PopUpScript.Instance.popUpType);
    }

    [Fact]
    public void DecliningToContinueEndsTheGameWithScoreAndCoins()
    {
        // The saved score is 1000 and there are no coins, so declining ends the game, shows 1000
        // and leaves 5 earned coins. It also empties the saved classic board, so the ended game
        // cannot be resumed.
        StartStuck(0, 1000);
        Singleton<GUtility>.Me.PProgress.Coins = 0;

        Click("NoButton", 8f);

        Assert.Equal(ScreenType.GameOverScreen, GU2.ActiveScreen);
        Assert.Equal(5, Singleton<GUtility>.Me.PProgress.Coins);
        Assert.Equal("1000", Text("GameOverScreen/Score"));
        Assert.Empty(GU2.PProgress.SavedBoardClassic);
        Assert.True(GameOver.isShowed);

        // A store opened from game over must close back to the game-over screen, and Play Again
        // must start a fresh board.
        Click("GameOverScreen/GoToStore", 1.5f);
        Assert.Equal(ScreenType.StoreScreen, GU2.ActiveScreen);
        Assert.NotNull(GameObject.Find("StoreMenuParent/Panel/INAPP_COINS_MINI"));
        Click("CloseStore", 1.5f);
        Assert.Equal(ScreenType.GameOverScreen, GU2.ActiveScreen);
        Assert.Equal("Game Over", GameEngine.CurrentLayer);

        Click("GameOverScreen/PlayAgain", 3f);
        Assert.Equal(ScreenType.GamePlay, GU2.ActiveScreen);
        Assert.InRange(Tiles(), 1, 10);
    }

    [Fact]
    public void AnExtremeGameEndsWithTheExtremeBest()
    {
        Start(p =>
        {
            // The classic board is empty, so the start does not stop on a classic game over. The
            // switch then loads the stuck extreme board with its two- and three-cell pieces.
            p.SavedBoardClassic = Board(Empty(6));
            Tray(p, Piece(0, 0), Piece(1, 1), Piece(2, 2));
            p.SavedBoardExtreme = FullBoard(8, 1, (2, 2));
            p.OptionsForExtreme = new List<OptionProperties> { Piece(0, 1, -1, 2, -1, -1, -1), Piece(1, 2, -1, 3, -1, -1, -1), Piece(2, 3, -1, 3, -1, 3, -1) };
            p.SavedExtremeScore = 120;
            p.BestScoreExtreme = 300;
            p.BestScoreClassic = 200;
            p.IsPowerHelpPopUpCalled = true;
        });

        Click("GameplayOptions/SwitchMode", 3f);
        Assert.Equal(PopUpKind.GameOverPopUp, PopUpScript.Instance.popUpType);
        Click("NoButton", 8f);

        Assert.Equal(ScreenType.GameOverScreen, GU2.ActiveScreen);
        // Game over shows the extreme score of 120 and the extreme best of 300, not the classic
        // best of 200.
        Assert.Equal("120", Text("GameOverScreen/Score"));
        Assert.Contains("300", Text("GameOverScreen/Highscore"));
    }

    [Fact]
    public void FirstPlayRunsTheTutorialToItsEnd()
    {
        // Start is not used here, because it would clear IsTutorial. On a fresh data folder the
        // scene begins with the tutorial.
        Runtime.Reset(data);
        Runtime.LoadScene("CellConnect2");
        Runtime.Run(3f);
        Assert.True(GU2.PProgress.IsTutorial);
        Assert.Equal("helpMsg01", PopUpScript.Instance.messageBigTT.key);

        Click("OkayButton", 1f);
        Assert.Equal("helpMsg02", PopUpScript.Instance.messageBigTT.key);
        // After the second message the first tray piece is back at normal scale, ready to be
        // dragged.
        Click("OkayButton", 2.5f);
        Assert.Equal(TutorialStates.MessageSecondDone, Gps.CurrentState);
        Assert.Equal(Vector3.one, Slot(0).transform.localScale);

        Drop(Slot(0), 2, 3);
        Assert.Equal("4", Value(2, 3));
        Assert.Equal("helpMsg03", PopUpScript.Instance.messageBigTT.key);
        Click("OkayButton", 2f);
        Assert.Equal(TutorialStates.PlacedOne, Gps.CurrentState);

        // A tap on the second piece rotates it, which moves the tutorial into its rotated state.
        Runtime.Click(Slot(1));
        Runtime.Run(1f);
        Assert.Equal(TutorialStates.RotatedSecondOption, Gps.CurrentState);
        Click("OkayButton", 1f);

        // With k = 0 the rotated piece's slot 0 lands on (0,2). The merge the tutorial sets up
        // then leaves 16 at (1,3) and a score of 20.
        Drop(Slot(1), 0, 2, 0);
        Assert.Equal("16", Value(1, 3));
        Assert.Equal(20, Gps.CurrentScore);
        Assert.Equal("helpEnd", PopUpScript.Instance.messageBigTT.key);
        Click("OkayButton", 4f);

        Assert.False(GU2.PProgress.IsTutorial);
        Assert.Equal(ScreenType.GamePlay, GU2.ActiveScreen);
    }

    [Fact]
    public void OptionsBarSlidesInAndHidesItselfAndTheSoundButtonMutesBoth()
    {
        Start();
        Transform options = GU2.Options.transform;

        // After 0.5 s the options bar is slid in, at y = 0. By 3.5 s later it has hidden itself
        // again at y = 2.5.
        Click("CallGamePlaySettings", 0.5f);
        Assert.Equal(0f, options.localPosition.y, 3);
        // One sound button sets both mute flags, and both the game button and the settings icon
        // change their sprites.
        Click("btnSoundGamePlay", 0.5f);
        Assert.True(Singleton<GUtility>.Me.PProgress.IsMute);
        Assert.True(Singleton<GUtility>.Me.PProgress.IsMuteBackgroundMusic);
        Assert.Equal("sound_off", GameObject.Find("btnSoundGamePlay").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("sfx_off", GameObject.Find("uiTexSoundSettings").GetComponent<SpriteRenderer>().sprite.name);

        Runtime.Run(3.5f);
        Assert.Equal(2.5f, options.localPosition.y, 3);
    }

    [Fact]
    public void TheStoreOpensFromTheGameAndClosesBackToIt()
    {
        Start();

        // Opening the store hides the board and the tray. Closing it shows both again and turns
        // the coins button back on.
        Click("GamePlayTop/GoToStore", 1.5f);
        Assert.Equal(ScreenType.StoreScreen, GU2.ActiveScreen);
        Assert.Equal("Store", GameEngine.CurrentLayer);
        Assert.False(Gps.BoardParent.activeSelf);
        Assert.False(Slot(0).activeSelf);

        Click("CloseStore", 1.5f);
        Assert.Equal(ScreenType.GamePlay, GU2.ActiveScreen);
        Assert.True(Gps.BoardParent.activeSelf);
        Assert.True(Slot(0).activeSelf);
        Assert.True(Gps.CoinsButton.enabled);
    }

    [Fact]
    public void TheStoresFreeCoinsButtonOpensTheFreeCoinsMenuOverTheGame()
    {
        Start();
        Click("GamePlayTop/GoToStore", 1.5f);

        // The free coins menu opens on its own layer, while the active screen stays GamePlay.
        Click("ShowFreeCoinMenu", 2f);
        Assert.Equal("FreeCoin", GameEngine.CurrentLayer);
        Assert.Equal(ScreenType.GamePlay, GU2.ActiveScreen);
        Assert.NotNull(GameObject.Find("FreeCoinPanel/GetVideoReward"));
    }

    [Fact]
    public void RestartFromTheOptionsBarStartsAFreshBoard()
    {
        Start(p =>
        {
            p.SavedBoardClassic = Board("3.3...", "......", "......", "......", "......", "......");
            p.SavedClassicScore = 300;
        });

        // The restart clears the saved board of 300 points, spawns 1 to 10 new tiles, turns input
        // back on and leaves the score below 300.
        Click("Options/RestartGame", 1f);
        Click("RestartOKButton", 3f);

        Assert.InRange(Gps.CurrentScore, 0, 299);
        Assert.Empty(GU2.PProgress.SavedBoardClassic);
        Assert.InRange(Tiles(), 1, 10);
        Assert.True(InputHandler.inputsEnabled);
    }

    [Fact]
    public void TheLanguageScreenSwitchesTheTextsAndTheGameGoesOnAfterwards()
    {
        Start(Board(Empty(6)), Piece(0, 0), Piece(1, 1), Piece(2, 2));
        // A 1 is placed at (3,3) before the language change, so the test can check that the game
        // keeps it afterwards.
        Drop(Slot(0), 3, 3);

        Click("Options/GoToLang", 1.5f);
        Assert.Equal(ScreenType.Localization, GU2.ActiveScreen);
        Click("French", 1.5f);

        Assert.Equal("French", Translator.usedLanguage);
        Assert.Equal("Classique", Text("StartClassicMode/Label"));
        Assert.Equal(ScreenType.MainMenuScreen, GU2.ActiveScreen);
        // The common elements scale in over a random 0.2 to 0.6 s; wait until the CoinBar's tween has ended.
        GameObject coinBar = GameObject.Find("CoinBar");
        // Waits frame by frame, for at most 30 frames, until the CoinBar's tween component is
        // gone.
        for (int i = 0; i < 30 && coinBar.GetComponent<iTween>() != null; i++)
            Runtime.Frame();
        Assert.Null(coinBar.GetComponent<iTween>());
        Assert.Equal(Vector3.one, coinBar.transform.localScale);

        // Back in the game, the board must hold the 1, one RefreshText and exactly 36 cells. The
        // screen round trip must not have doubled anything.
        Click("StartClassicMode", 2f);
        Assert.Equal(ScreenType.GamePlay, GU2.ActiveScreen);
        Assert.Equal("1", Value(3, 3));
        Assert.Single(Gps.BoardParent.GetComponentsInChildren<RefreshText>());
        Assert.Equal(36, Gps.BoardParent.GetComponentsInChildren<CellConnect2.GamePlayCell>().Length);
    }

    [Fact]
    public void QuittingAndStartingAgainResumesBoardTrayAndScore()
    {
        Start(Board(Empty(6)), Piece(0, 0), Piece(1, 1), Piece(2, 2));
        Drop(Slot(1), 4, 4);
        // The tray is recorded as each piece's colour list before the quit.
        List<string> tray = Enumerable.Range(0, 3).Select(i => string.Join(",", GU2.PProgress.OptionsForClassic[i].ColorIndexesAtPosition)).ToList();
        Runtime.Quit();

        Runtime.Reset(data);
        Runtime.LoadScene("CellConnect2");
        Runtime.Run(3f);

        Assert.False(GU2.PProgress.IsTutorial);
        Assert.Equal("2", Value(4, 4));
        Assert.Equal(1, Tiles());
        // Each piece's cell objects are mapped back to colour indexes, with −1 for an empty slot,
        // so they compare with the tray recorded before the quit.
        Assert.Equal(tray, Enumerable.Range(0, 3).Select(i => string.Join(",", Slot(i).GetComponent<OptionScript>().ObjectsAtPositions.Select(c => c == null ? "-1" : c.GetComponent<OptionCell>().ColorIndex.ToString()))).ToList());
    }

    [Fact]
    public void AutosaveWritesTheBoardWhilePlaying()
    {
        Start(Board("3.....", "......", "......", "......", "......", "......"), Piece(0, 0), Piece(1, 1), Piece(2, 2));
        // The saved board is cleared in memory, so only an autosave during the next 60 s can bring
        // back colour 3 at [0][0].
        GU2.PProgress.SavedBoardClassic = new List<List<int>>();

        Runtime.Run(60f);

        Assert.Equal(3, GU2.PProgress.SavedBoardClassic[0][0]);
    }

    [Fact]
    public void LeavingTheGameSavesItAndReturnsToTheMainMenu()
    {
        Start(Board(Empty(6)), Piece(0, 0), Piece(1, 1), Piece(2, 2));
        Drop(Slot(0), 0, 0);

        Click("Options/GoToMenu", 2f);

        Assert.Equal("MainMenu", Application.loadedLevelName);
        string saved = "";
        // Reads the Config data straight from the engine's storage as XML. The check is that
        // leaving saved the placed piece, colour 0, at [0][0].
        Assert.True(GameEngine.LoadPlayerData("Config", ref saved));
        CellConnect2.PlayerPrefrence progress = (CellConnect2.PlayerPrefrence)GameEngine.Deserialize(typeof(CellConnect2.PlayerPrefrence), saved, SerializationType.XML);
        Assert.Equal(0, progress.SavedBoardClassic[0][0]);
    }
}
