/*
 * Plays the weekly event, called a brawl, through the engine's Runtime. Tests reach it from the
 * main menu with MainMenu, or jump straight into a chosen event with PlayEvent. The Week, Current
 * and CurrentName properties work out from the current UTC time which event the game should show,
 * so the asserts follow the real week and not a fixed mode. The results that BrawlsDataHandler
 * keeps are static, so the constructor zeroes them before each test, and Dispose resets the engine
 * for the next class.
 */
using System;
using System.Linq;
using GarviZoTranslator;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;
using static Play;

// The weekly event ("brawl") as the start runs it: the main menu's event popup and board, the event game,
// its tutorial and game-over panel, and the rules of which event is on and what the server's results make of it.
[Collection("Engine")]
public class BrawlTests : IDisposable
{
    /// <summary>
    /// Every BrawlsDataHandler field set here is static. Without this reset, a rank, score or
    /// reward from an earlier test would show up in this one's main menu.
    /// </summary>
    public BrawlTests()
    {
        Runtime.Reset();
        InputHandler.inputsEnabled = true;
        GameEngine.CurrentLayer = "Base";
        Translator.UseLanguage("English");
        BrawlsDataHandler.mode = 0;
        BrawlsDataHandler.score = 0;
        BrawlsDataHandler.rank = 0;
        BrawlsDataHandler.previousRank = 0;
        BrawlsDataHandler.rewards = 0;
        BrawlsDataHandler.rewardRank = 0;
    }

    public void Dispose()
    {
        Runtime.Reset();
    }

    /// <summary>
    /// The week number comes from the current UTC time, so a test run across a week boundary can
    /// see the event change between the start of the test and its asserts.
    /// </summary>
    static int Week { get { return BrawlsDataHandler.GetWeek(DateTime.UtcNow); } }
    static GameModes Current { get { return (GameModes)BrawlsDataHandler.GetModeOfWeek(Week); } }
    static string CurrentName { get { return Translator.GetString(GameModesHandler.GetBrawlTitleKey(Current)); } }

    /// <summary>
    /// Loads the main menu and runs for 4 s, which lets its start-up popups appear. Setting the
    /// prefs key skips the tutorial, and passing false leaves the player on first play.
    /// </summary>
    static void MainMenu(bool tutorialDone = true)
    {
        if (tutorialDone)
        {
            PlayerPrefs.SetInt("TutorialCompleted", 5);
        }
        Runtime.LoadScene("MainMenu");
        Runtime.Run(4f);
    }

    /// <summary>
    /// Starts the chosen event directly through GUtility instead of the event board, so the event
    /// can differ from the current week's event.
    /// </summary>
    static void PlayEvent(GameModes mode)
    {
        MainMenu();
        Singleton<GUtility>.Me.StartBrawlMode((int)mode);
        Runtime.Run(4f);
    }

    /// <summary>
    /// The key fact here is that the event popup appears once per week. The second load after
    /// closing it must not show the popup again.
    /// </summary>
    [Fact]
    public void MainMenuShowsTheCurrentEventAndItsPopupOncePerWeekOnceTheTutorialIsDone()
    {
        // A new player's first game is the classic tutorial: neither the popup nor the event board offers the event.
        MainMenu(false);
        Assert.Equal("MainMenu", GameEngine.CurrentLayer);
        Assert.Equal(Translator.GetString("BrawlTitle"), Text("MainMenu/MainMenuParent/ModeChooser/Boards/EventBoard/BrawlInfo/Name"));
        // The left arrow scrolls the mode chooser to the event board. Before the tutorial is done,
        // its play icon must leave the player on the main menu.
        Click("MainMenu/MainMenuParent/ModeChooser/LeftArrow", 2f);
        Click("MainMenu/MainMenuParent/ModeChooser/Boards/EventBoard/PlayIcon", 4f);
        Assert.Equal("MainMenu", Application.loadedLevelName);

        MainMenu();

        Assert.Equal("WeeklyBrawlPopup", GameEngine.CurrentLayer);
        Assert.Equal(CurrentName, Text("WeeklyBrawlPopup/Content/Name"));
        Assert.Equal(CurrentName, Text("MainMenu/MainMenuParent/ModeChooser/Boards/EventBoard/BrawlInfo/Name"));

        Click("WeeklyBrawlPopup/Content/WeeklyBrawlPopupClose");
        Assert.Equal("MainMenu", GameEngine.CurrentLayer);
        MainMenu();
        Assert.Null(GameObject.Find("WeeklyBrawlPopup/Content"));
    }

    [Fact]
    public void ChoosingTheEventBoardPlaysTheEventMode()
    {
        MainMenu();
        Click("WeeklyBrawlPopup/Content/WeeklyBrawlPopupClose");

        // With the popup closed, the left arrow brings the event board into view, and its play
        // icon loads the gameplay scene in the current event mode.
        Click("MainMenu/MainMenuParent/ModeChooser/LeftArrow", 2f);
        Click("MainMenu/MainMenuParent/ModeChooser/Boards/EventBoard/PlayIcon", 4f);

        Assert.Equal("GamePlay", Application.loadedLevelName);
        Assert.Equal(Current, Singleton<GUtility>.Me.CurPMode.ModeName);
        // About 4 s after the start, the event timer must read from 2:50 to 2:59.
        Assert.Matches("^2:5[0-9]$", Text("MenuOptions/BrawlTimer/Time"));
    }

    [Fact]
    public void DecoratingSpreeTutorialShowsItsThreeStepsOverDecorations()
    {
        // Brawl4 is started directly, because its tutorial only shows in that mode.
        PlayEvent(GameModes.Brawl4);

        Assert.Equal("DecoratingSpree", GameEngine.CurrentLayer);
        Assert.NotNull(GameObject.Find("DecoratingSpreeTutorial/Content/Popup/Step1"));
        Click("DecoratingSpreeTutorial/Content/Popup/DecoratingSpreeNext");
        Assert.Null(GameObject.Find("DecoratingSpreeTutorial/Content/Popup/Step1"));
        Assert.NotNull(GameObject.Find("DecoratingSpreeTutorial/Content/Popup/Step2"));
        Click("DecoratingSpreeTutorial/Content/Popup/DecoratingSpreeNext");
        Assert.NotNull(GameObject.Find("DecoratingSpreeTutorial/Content/Popup/Step3"));
        Click("DecoratingSpreeTutorial/Content/Popup/DecoratingSpreeNext");
        Assert.Equal("Game Play", GameEngine.CurrentLayer);
        Assert.False(DecoratingSpreeTutorial.Me.isShowed);

        // The spawned numbers show as decorations.
        TileBehaviour[] filled = UnityEngine.Object.FindObjectsOfType<TileBehaviour>().Where(t => t.CurrentValue > 0).ToArray();
        // The board must hold at least one spawned tile, so the check on every tile's sprite
        // cannot pass on an empty set.
        Assert.NotEmpty(filled);
        Assert.All(filled, t => Assert.Equal("decoration_" + t.CurrentValue, t.icon.sprite.name));
    }

    [Fact]
    public void EventGameEndsOnTimeAndItsScoreAndRankShowOnGameOverEventBoardAndLeaderboard()
    {
        MainMenu();
        Click("WeeklyBrawlPopup/Content/WeeklyBrawlPopupPlay", 4f);
        // The score is set directly. The run of 185 s then outlasts the event timer, which reads
        // under three minutes just after the start, so the game ends on time with this score.
        Singleton<GUtility>.Me.CurPMode.Score = 150;

        Runtime.Run(185f);

        Assert.Equal("Game Over", GameEngine.CurrentLayer);
        Assert.Equal("150", Text("GameOverMenu/BrawlGameOver/Content/Score"));
        Assert.Equal(CurrentName, Text("GameOverMenu/BrawlGameOver/Content/ModeName"));
        // Rank 1 comes from the score alone, because the constructor zeroed every stored rank and
        // score.
        Assert.Equal(1, BrawlsDataHandler.rank);
        Assert.Contains("1. You  150", UnityEngine.Object.FindObjectsOfType<TextMesh>().Select(t => t.text));

        // After the game the player goes home. The event board shows the event score and rank, and
        // the leaderboard's first row shows the player.
        Click("GameOverMenu/BrawlGameOver/Content/GoToHome", 4f);
        Assert.Equal("<color=#ffa500ff>150</color>", Text("MainMenu/MainMenuParent/ModeChooser/Boards/EventBoard/BrawlInfo/Score"));
        Assert.Equal("#1", Text("MainMenu/MainMenuParent/ModeChooser/Boards/EventBoard/BrawlInfo/Rank"));
        Click("EventLeaderboard", 2f);
        Assert.Equal("1. You  150", Text("ZENVINIA/RankingWindow/List/Row1"));
    }

    [Fact]
    public void EventOfTheWeekRotatesEveryMondayAtMidnightUtc()
    {
        // The week number changes exactly at this Monday's UTC midnight. One second earlier is
        // still the previous week, and one second before the next Monday is still this week.
        DateTime monday = new DateTime(2026, 12, 14, 0, 0, 0, DateTimeKind.Utc);
        int week = BrawlsDataHandler.GetWeek(monday);

        Assert.Equal(week - 1, BrawlsDataHandler.GetWeek(monday.AddSeconds(-1)));
        Assert.Equal(week, BrawlsDataHandler.GetWeek(monday.AddDays(7).AddSeconds(-1)));
        // These two checks fix where the rotation starts. The first Monday after the Unix epoch
        // maps to Brawl1, and the day before it maps to Brawl5.
        Assert.Equal((int)GameModes.Brawl1, BrawlsDataHandler.GetModeOfWeek(BrawlsDataHandler.GetWeek(new DateTime(1970, 1, 5, 0, 0, 0, DateTimeKind.Utc))));
        Assert.Equal((int)GameModes.Brawl5, BrawlsDataHandler.GetModeOfWeek(BrawlsDataHandler.GetWeek(new DateTime(1970, 1, 4, 0, 0, 0, DateTimeKind.Utc))));
        // Any five weeks in a row give the mode values 4 to 8 once each, so the events rotate in a
        // cycle of five.
        Assert.Equal(new[] { 4, 5, 6, 7, 8 }, Enumerable.Range(week, 5).Select(BrawlsDataHandler.GetModeOfWeek).OrderBy(m => m));
    }

    [Fact]
    public void PlaceInAnEndedEventIsRewardedOnce()
    {
        // The saved rank belongs to last week's event, so this start must see that event as ended
        // and pay the reward for second place.
        PlayerPrefs.SetInt("BrawlRankWeek", Week - 1);
        PlayerPrefs.SetInt("BrawlRank", 2);
        MainMenu();

        Assert.Equal("RewardPopup", GameEngine.CurrentLayer);
        Assert.Equal("<color=#26b72cff>+</color>200", Text("RewardPopup/Content/Coins"));
        int coins = Singleton<GUtility>.Me.PProgress.Coins;

        // Closing the popup and loading the menu again must pay nothing more. The reward count
        // stays at zero, the coins stay the same, and the week's event popup shows instead.
        Click("RewardPopup/Content/RewardPopupClose");
        MainMenu();
        Assert.Equal(0, BrawlsDataHandler.rewards);
        Assert.Equal(coins, Singleton<GUtility>.Me.PProgress.Coins);
        Assert.Equal("WeeklyBrawlPopup", GameEngine.CurrentLayer);
    }
}
