/*
 * Drives the main menu through clicks and drags and checks the loaded scene, the current layer,
 * the chosen mode and the saved progress. Every test starts the engine on a new temporary data
 * directory. Tests that call StartMainMenu twice on the same directory check what the engine
 * stores there. Click and Text come from the static Play import, and Drag sends pointer events
 * frame by frame.
 */
using System.IO;
using GarviZoTranslator;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;
using static Play;

[Collection("Engine")]
public class MenuTests
{
    /// <summary>
    /// Path prefix of the mode carousel objects.
    /// </summary>
    const string Chooser = "MainMenu/MainMenuParent/ModeChooser/";

    static string NewDataDir()
    {
        // The "N" format gives 32 hex digits without hyphens, so every call names an unused
        // directory.
        string dir = Path.Combine(Path.GetTempPath(), "menu-tests-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>A fresh engine on dataDir, with this week's event popup already seen (it would take the layer).</summary>
    static void Reset(string dataDir)
    {
        Runtime.Reset(dataDir);
        // Written before any scene loads, so the menu reads it when it starts.
        PlayerPrefs.SetInt("WeeklyBrawlPopupWeek", BrawlsDataHandler.GetWeek(System.DateTime.UtcNow));
    }

    static void StartMainMenu(string dataDir)
    {
        Reset(dataDir);
        Runtime.LoadScene("MainMenu");
        // Three seconds let the menu finish opening before a test acts.
        Runtime.Run(3f);
    }

    /// <summary>
    /// Presses on the object, moves the pointer in ten one-frame steps toward a point worldDX world
    /// units to the right, then releases and lets the carousel settle for a second.
    /// </summary>
    static void Drag(string path, float worldDX)
    {
        GameObject go = GameObject.Find(path);
        Vector3 from = Camera.ScreenPointOf(go);
        Vector3 to = Camera.main.WorldToScreenPoint(go.transform.position + new Vector3(worldDX, 0f, 0f));
        // WorldToScreenPoint puts the camera distance in z, so it is cleared to keep the pointer
        // on the screen plane.
        to.z = 0f;
        Runtime.Press(go, from);
        Runtime.Frame();
        for (int i = 1; i <= 10; i++)
        {
            // i/10 runs from 0.1 to 1.0, so the last step lands exactly on to.
            Runtime.MovePointer(Vector3.Lerp(from, to, i / 10f));
            Runtime.Frame();
        }
        // The release targets no object and only gives the final position.
        Runtime.Release(null, to);
        Runtime.Run(1f);
    }

    [Fact]
    public void StartsFromSplashToMainMenuShowingCoins()
    {
        Reset(NewDataDir());
        Runtime.LoadScene("Splash");
        Runtime.Run(5f);

        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal("MainMenu", GameEngine.CurrentLayer);
        Assert.Contains("200", GameObject.Find("MainMenu/MainMenuParent/TopBar/Coins").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void CarouselMovesByArrowsAndByDrag()
    {
        StartMainMenu(NewDataDir());
        Assert.Equal(1, ModeChooser.instance.GetCurrentBoard);
        // The right arrow brings in the board on the right.
        Assert.True(GameObject.Find(Chooser + "Boards/BlockLockBoard").transform.position.x > 0f);

        Click(Chooser + "RightArrow");
        Assert.Equal(2, ModeChooser.instance.GetCurrentBoard);
        Click(Chooser + "RightArrow");
        Assert.Equal(3, ModeChooser.instance.GetCurrentBoard);
        // At the last board the right arrow is inactive, so Find returns null.
        Assert.Null(GameObject.Find(Chooser + "RightArrow"));

        // A 3-unit drag to the right moves back one board: 3 to 2, then 2 to 1.
        Drag(Chooser + "Boards/ExtremeBoard", 3f);
        Assert.Equal(2, ModeChooser.instance.GetCurrentBoard);
        Drag(Chooser + "Boards/BlockLockBoard", 3f);
        Assert.Equal(1, ModeChooser.instance.GetCurrentBoard);
        Assert.Equal("classic", ModeChooser.instance.titleTT.key);
    }

    [Fact]
    public void SelectStartsTheCentredMode()
    {
        StartMainMenu(NewDataDir());
        Click(Chooser + "Boards/ClassicBoard/PlayIcon");
        Runtime.Run(0.5f);
        // The centred classic board starts the GamePlay scene in Classic mode.
        Assert.Equal("GamePlay", Application.loadedLevelName);
        Assert.Equal(GameModes.Classic, GUtility.Me.curMode);
        Assert.Equal(GameModes.Classic, GUtility.Me.CurPMode.ModeName);

        // A second start on a new directory begins again from board 1.
        StartMainMenu(NewDataDir());
        Click(Chooser + "RightArrow");
        Click(Chooser + "Boards/BlockLockBoard/PlayIcon");
        Runtime.Run(0.5f);
        Assert.Equal("CellConnect2", Application.loadedLevelName);
        Assert.Equal(GameModes.CellConnect2, GUtility.Me.gameMode);
    }

    [Fact]
    public void LockedExtremeOpensUnlockScreenAndScoreUnlocksIt()
    {
        string dir = NewDataDir();
        StartMainMenu(dir);
        Click(Chooser + "RightArrow");
        Click(Chooser + "RightArrow");
        Assert.NotNull(GameObject.Find(Chooser + "Boards/ExtremeBoard/Locked"));
        Click(Chooser + "Boards/ExtremeBoard");
        // A locked board opens the unlock layer and stays in the MainMenu scene.
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal("UnlockExtreme", GameEngine.CurrentLayer);

        // A score one below ScoreToUnlockExtreme leaves the mode locked and the exact value
        // unlocks it, so the threshold is inclusive.
        ModeManager.Me.UnlockExtremeMode(ModeManager.Me.ScoreToUnlockExtreme - 1);
        Assert.False(ModeManager.IsExtremeModeUnlocked);
        ModeManager.Me.UnlockExtremeMode(ModeManager.Me.ScoreToUnlockExtreme);
        Assert.True(ModeManager.IsExtremeModeUnlocked);

        // The unlock is kept for the next run.
        ModeManager.IsExtremePersistentUnlocked = false;
        StartMainMenu(dir);
        // The in-memory flag was cleared, so the unlock here must be read back from the directory.
        Assert.True(ModeManager.IsExtremeModeUnlocked);
        Assert.NotNull(GameObject.Find(Chooser + "Boards/ExtremeBoard/Unlocked"));
    }

    [Fact]
    public void ClassicBestScoreUnlocksExtremeOnTheMainMenu()
    {
        string dir = NewDataDir();
        StartMainMenu(dir);
        GUtility.Me.PProgress.Modes[0].BestScore = 12000;
        // Clearing the flag and posting ShowMainMenu makes the menu check the classic best score
        // again; the test expects 12000 to be enough.
        ModeManager.IsExtremePersistentUnlocked = false;
        NotificationCentre.Me.PostNotification(GUtility.Me, "ShowMainMenu");
        Runtime.Run(3f);
        Assert.True(ModeManager.IsExtremeModeUnlocked);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        string dir = NewDataDir();
        StartMainMenu(dir);
        // Coins start at 200, as the splash test shows, so adding 577 gives the 777 checked after
        // the restart.
        GUtility.Me.AddInCoin(577);
        GUtility.Me.PProgress.Modes[0].BestScore = 4321;
        GUtility.Me.PProgress.Modes[1].BestScore = 99;
        GUtility.Me.PProgress.IsMute = true;
        Translator.UseLanguage("French");
        Runtime.Quit();

        // English is set before the restart, so the French read back later can only come from the
        // saved data.
        Translator.UseLanguage("English");
        StartMainMenu(dir);
        Assert.Equal(777, GUtility.Me.PProgress.Coins);
        Assert.Equal(4321, GUtility.Me.PProgress.Modes[0].BestScore);
        Assert.Equal(99, GUtility.Me.PProgress.Modes[1].BestScore);
        Assert.True(GUtility.Me.PProgress.IsMute);
        Assert.Equal("French", Translator.usedLanguage);
        Assert.Contains("777", GameObject.Find("MainMenu/MainMenuParent/TopBar/Coins").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void BlockLockBestComesFromTheCloudOnAFreshInstallAndANewOneGoesBackOnPause()
    {
        // Above the best earlier tests left in the highscore handler, which a reset keeps.
        int best = CellConnect2.HighscoreHandler.GetClassicHighScore() + 20;
        string dir = NewDataDir();
        string cloud = Path.Combine(dir, "cloud_prefs.json");
        // The cloud file sits in the data directory, so this test alone sees it.
        File.WriteAllText(cloud, "{\"BlockLockBestScore\":" + best + "}");
        StartMainMenu(dir);
        // The score must appear between tags in the highscore text.
        Assert.Contains(">" + best + "<", Text(Chooser + "Boards/BlockLockBoard/Highscore"));

        Click(Chooser + "RightArrow");
        Click(Chooser + "Boards/BlockLockBoard/PlayIcon", 3f);
        Singleton<CellConnect2.GUtilityForCellConnect2>.Me.PProgress.BestScoreClassic = best + 20;
        // Pausing writes the new best score back to the cloud file.
        Runtime.Pause(true);
        Assert.Contains("\"BlockLockBestScore\":" + (best + 20), File.ReadAllText(cloud));
    }

    [Fact]
    public void CustomMessageAnswerRestoresTheLayerAndReportsTheButton()
    {
        StartMainMenu(NewDataDir());
        string answer = null;
        // The handler records the label of the button that closed the popup.
        GUtility.Me.CustomPoupupClickedEvent += b => answer = b;
        GUtility.Me.NotEnoughCoin("continueGame");
        Assert.Equal("Custom Popup", GameEngine.CurrentLayer);
        Assert.Equal(AlertType.NotEnoughCoin, GUtility.Me.Alert);
        // This alert shows no OK button.
        Assert.Null(GameObject.Find("GUtility/CustPopup/CustomPopupOK"));

        Click("GUtility/CustPopup/CustomPopupNo");
        Assert.Equal("No", answer);
        Assert.Equal("MainMenu", GameEngine.CurrentLayer);
        // Answering No reports "No", closes the popup and returns to the MainMenu layer.
        Assert.False(GUtility.Me.IsCustPopupOn);
    }
    [Fact]
    public void RateMePopupShowsAfterEnoughHighscoresAndYesClosesItForGood()
    {
        Reset(NewDataDir());
        // Five best scores reported by earlier games.
        PlayerPrefs.SetInt("RateMePopupCounter", 5);
        Runtime.LoadScene("MainMenu");
        Runtime.Run(3f);
        Assert.Equal("RateMePopup", GameEngine.CurrentLayer);

        // Yes closes the popup, and the reload below shows that it no longer opens.
        Click("RateMePopup/Content/RateMePopupYes");
        Assert.Equal("MainMenu", GameEngine.CurrentLayer);
        Runtime.LoadScene("MainMenu");
        Runtime.Run(3f);
        Assert.Equal("MainMenu", GameEngine.CurrentLayer);
    }

    [Fact]
    public void ExtremeInviteAfterThreeClassicGamesStartsExtreme()
    {
        Reset(NewDataDir());
        // Three classic games ended before.
        PlayerPrefs.SetInt("ExtremeModePopupState", 3);
        Runtime.LoadScene("MainMenu");
        Runtime.Run(3f);
        Assert.Equal("ExtremeModePopup", GameEngine.CurrentLayer);

        Click("ExtremeModePopup/Content/PlayExtremeMode");
        Runtime.Run(2f);
        Assert.Equal("GamePlay", Application.loadedLevelName);
        Assert.Equal(GameModes.Challenge, GUtility.Me.CurPMode.ModeName);
        // Playing from the invite starts Challenge mode and sets the state to -1.
        Assert.Equal(-1, PlayerPrefs.GetInt("ExtremeModePopupState"));
    }
}
