/*
 * Exercises the challenge screens (main window, battles, rankings, career, avatar choice, popups)
 * and cloud saving of progress through the engine's test runtime. The constructor resets the
 * runtime and the static multiplayer and ranking values, loads the main menu, then clears the
 * errors logged while loading. Only errors caused by a test's own clicks can then fail it. The
 * local Click waits for the runtime to go idle and asserts that nothing was logged. The tests
 * change statics, so one that changes extra values restores them in a finally block.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;
using ZENVINIA;
using static Play;

[Collection("Engine")]
public class ZenTests
{
    public ZenTests()
    {
        Runtime.Reset();
        // These statics outlive Reset, so each test sets them back to the state the screens
        // expect.
        MultiplayerState.touchesEnabled = true;
        MultiplayerState.multiplayerBlocked = false;
        PlayerProfile.positionInRanking = 0;
        Runtime.LoadScene("MainMenu");
        Runtime.RunUntilIdle(2f);
        Runtime.Errors.Clear();
    }

    /// <summary>
    /// Click declared here is found before the statically imported Play methods, so one-argument
    /// calls in this class use it. Each click waits until the runtime is idle, up to 2 s, and fails
    /// on any logged error.
    /// </summary>
    static void Click(string path)
    {
        Runtime.Click(Find(path));
        Runtime.RunUntilIdle(2f);
        Assert.Empty(Runtime.Errors);
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so "found" here also means "active".
    /// </summary>
    static bool Active(string path)
    {
        return GameObject.Find(path) != null;
    }

    [Fact]
    public void ChallengeMainWindowOpensAndCloses()
    {
        Assert.False(Active("ZENVINIA/MainWindow"));

        Click("ChallengeButton");
        Assert.True(Active("ZENVINIA/MainWindow/Title"));
        // Opening the challenge screens sets isFullControlOnMulti; leaving through MainBack clears
        // it again.
        Assert.True(MultiplayerState.isFullControlOnMulti);

        Click("ZENVINIA/MainWindow/Battles");
        Click("ZENVINIA/MainWindow/Career");
        Click("ZENVINIA/MainWindow/MainBack");
        Assert.False(Active("ZENVINIA/MainWindow"));
        Assert.False(Active("ZENVINIA/BattleWindow"));
        Assert.False(Active("ZENVINIA/CareerWindow"));
        Assert.False(MultiplayerState.isFullControlOnMulti);
    }

    [Fact]
    public void RandomBattleIsListedAndCancelledAfterConfirmation()
    {
        Click("ChallengeButton");
        Click("ZENVINIA/MainWindow/Battles");
        // No battle yet: the start-new-battle popup.
        Assert.True(Active("ZENVINIA/BattleWindow/StartNewBattlePopup"));

        // Choosing a random opponent creates one battle and closes the battle window.
        Click("ZENVINIA/BattleWindow/StartNewBattlePopup/Random");
        Assert.False(Active("ZENVINIA/BattleWindow"));
        Assert.Single(PlayerProfile.currentBattles);

        Click("ZENVINIA/MainWindow/Battles");
        Assert.Equal("Random opponent: WAITING FOR OPPONENT", Text("ZENVINIA/BattleWindow/BattlesPanel/Battle1/Label"));
        Assert.False(Active("ZENVINIA/BattleWindow/BattlesPanel/Battle2"));

        Click("ZENVINIA/BattleWindow/BattlesPanel/Battle1/Cancel");
        Assert.Equal("Cancel this battle?", Text("ZENVINIA/PopupWindow/Message"));
        // Declining the confirmation keeps the battle; only Positive removes it.
        Click("ZENVINIA/PopupWindow/Negative");
        Assert.False(Active("ZENVINIA/PopupWindow"));
        Assert.Single(PlayerProfile.currentBattles);

        Click("ZENVINIA/BattleWindow/BattlesPanel/Battle1/Cancel");
        Click("ZENVINIA/PopupWindow/Positive");
        Assert.Empty(PlayerProfile.currentBattles);
        // With the list empty again, the start-new-battle popup returns.
        Assert.True(Active("ZENVINIA/BattleWindow/StartNewBattlePopup"));
    }

    [Fact]
    public void RankingAndCareerWindowsShowTheScoreOfAFinishedGameAfterTheEventRanking()
    {
        // A classic game resumed at 250 points on a full board of distinct numbers but (4,4) and (4,5):
        // one move and the next spawn fill it, and the player declines the powers.
        PlayerPrefs.SetInt("TutorialCompleted", 5);
        Runtime.LoadScene("GamePlay");
        // Cells 0 to 27 get the distinct values 10 to 37, and cells 28 and 29 get "0". The board
        // data thus reads 10,11,…,37,0,0.
        string[] cells = new string[30];
        for (int i = 0; i < cells.Length; i++)
            cells[i] = i >= 28 ? "0" : (10 + i).ToString();
        // The saved board and score are set before the two seconds of loading, so the resumed game
        // uses them.
        GUtility.Me.CurPMode.BoardData = string.Join(",", cells);
        GUtility.Me.CurPMode.Score = 250;
        Runtime.Run(2f);
        // Tapping (4,3) and then (4,4) makes the one move the comment above describes.
        Click("Hexagon [4,3]/Cylinder");
        Click("Hexagon [4,4]/Cylinder");
        Runtime.Run(3f);
        Click("ScreenPowerUps/Content/" + Notifications.NoThanksPowerUpsButton);
        Runtime.Run(6f);
        Click("GameOverMenu/GameOverParent/Regular/GoToHome");
        Runtime.Run(3f);
        // Going home shows the weekly popup; closing it, visiting the event board's leaderboard
        // and backing out lead to the challenge rankings.
        Click("WeeklyBrawlPopup/Content/WeeklyBrawlPopupClose");
        Click("MainMenu/MainMenuParent/ModeChooser/LeftArrow");
        Click("MainMenu/MainMenuParent/ModeChooser/Boards/EventBoard/EventLeaderboard");
        Click("ZENVINIA/RankingWindow/RankingBack");

        Click("ChallengeButton");
        Click("ZENVINIA/MainWindow/Rankings");
        // The finished game's 250 points are the only global row, which puts the player first.
        Assert.Equal("1. You  250", Text("ZENVINIA/RankingWindow/List/Row1"));
        Assert.False(Active("ZENVINIA/RankingWindow/List/Row2"));
        Assert.Equal(1, PlayerProfile.positionInRanking);

        Click("ZENVINIA/RankingWindow/Friends");
        Assert.Equal("1. You  250", Text("ZENVINIA/RankingWindow/List/Row1"));
        // The friends list holds only the player's own entry, and no request is left loading.
        Assert.Single(PlayerProfile.currentFriendsHighscores);
        Assert.False(Active("ZENVINIA/LoadingWindow"));

        Click("ZENVINIA/RankingWindow/RankingBack");
        Click("ZENVINIA/MainWindow/Career");
        // The career window's ranking panel shows the same single row.
        Assert.Equal("1. You  250", Text("ZENVINIA/CareerWindow/RankingsPanel/List/Row1"));
    }

    [Fact]
    public void CareerScreenSwitchesTabs()
    {
        Click("ChallengeButton");
        Click("ZENVINIA/MainWindow/Career");
        // The global tab starts selected; selecting another tab deselects it.
        Assert.True(Active("ZENVINIA/CareerWindow/GlobalTab/Selected"));

        Click("ZENVINIA/CareerWindow/CountryTab");
        Assert.True(Active("ZENVINIA/CareerWindow/CountryTab/Selected"));
        Assert.False(Active("ZENVINIA/CareerWindow/GlobalTab/Selected"));

        // Friends come from Facebook, where the player is not logged in.
        Click("ZENVINIA/CareerWindow/FriendsTab");
        Assert.True(Active("ZENVINIA/CareerWindow/FriendsTab/Selected"));
        // Choosing the friends tab while logged out shows the login popup in place of the labels.
        Assert.True(Active("ZENVINIA/CareerWindow/LoginPopup"));
        Assert.False(Active("ZENVINIA/CareerWindow/Labels"));

        Click("ZENVINIA/CareerWindow/GlobalTab");
        Assert.False(Active("ZENVINIA/CareerWindow/LoginPopup"));

        Click("ZENVINIA/CareerWindow/CareerBack");
        Assert.False(Active("ZENVINIA/CareerWindow"));
    }

    [Fact]
    public void AvatarIsChosen()
    {
        Click("ChallengeButton");
        Click("ZENVINIA/MainWindow/Avatar");
        Assert.Equal("AVATAR 1", Text("ZENVINIA/ChooseAvatarWindow/PlayerAvatar/Name"));

        // A locked avatar does not play.
        Click("ZENVINIA/ChooseAvatarWindow/PlayerAvatar/Previous");
        // Previous from avatar 1 wraps to avatar 3, which is locked.
        Assert.Equal("AVATAR 3 (LOCKED)", Text("ZENVINIA/ChooseAvatarWindow/PlayerAvatar/Name"));
        Click("ZENVINIA/ChooseAvatarWindow/AvatarPlay");
        // A locked avatar cannot start a game, so the window stays open.
        Assert.True(Active("ZENVINIA/ChooseAvatarWindow"));

        // Two presses of Next go from 3 to 1 and then to 2.
        Click("ZENVINIA/ChooseAvatarWindow/PlayerAvatar/Next");
        Click("ZENVINIA/ChooseAvatarWindow/PlayerAvatar/Next");
        Click("ZENVINIA/ChooseAvatarWindow/AvatarPlay");
        Assert.Equal("Game Play", IxlaVel.Gaming.Engine.GameEngine.CurrentLayer);
        Find("Hexagon [2,1]/Cylinder");
        // The chosen avatar is saved as 2 in PlayerPrefs, and a freshly loaded main menu reads it
        // back.
        Assert.Equal(2, PlayerPrefs.GetInt("ZENVINIAAvatar"));

        Runtime.LoadScene("MainMenu");
        Runtime.RunUntilIdle(2f);
        Click("ChallengeButton");
        Click("ZENVINIA/MainWindow/Avatar");
        Assert.Equal("AVATAR 2", Text("ZENVINIA/ChooseAvatarWindow/PlayerAvatar/Name"));
    }

    [Fact]
    public void LoadingOverlayShowsWhileARequestIsOut()
    {
        Click("ChallengeButton");
        // Runtime.Click is called directly, without the local Click's wait for idle. This way the
        // overlay is checked while the rankings request is still pending.
        Runtime.Click(Find("ZENVINIA/MainWindow/Rankings"));
        Assert.True(Active("ZENVINIA/LoadingWindow"));
        Assert.Equal("RETRIEVING GLOBAL HIGHSCORES...", Text("ZENVINIA/LoadingWindow/Text"));
        Runtime.RunUntilIdle(2f);
        Assert.False(Active("ZENVINIA/LoadingWindow"));
    }

    [Fact]
    public void FacebookButtonStaysOnLogInWhenLoginFails()
    {
        Click("ChallengeButton");
        Assert.True(Active("ZENVINIA/MainWindow/Facebook/LogIn"));
        Assert.False(Active("ZENVINIA/MainWindow/Facebook/LogOut"));

        Click("ZENVINIA/MainWindow/Facebook");
        // The login fails here, so the button stays on LogIn and a one-button popup reports it.
        Assert.True(Active("ZENVINIA/MainWindow/Facebook/LogIn"));
        Assert.False(Active("ZENVINIA/MainWindow/Facebook/LogOut"));
        Assert.Equal("Facebook login failed.", Text("ZENVINIA/PopupWindow/Message"));
        Assert.False(Active("ZENVINIA/PopupWindow/Negative"));
        Click("ZENVINIA/PopupWindow/Positive");
        Assert.False(Active("ZENVINIA/PopupWindow"));
    }

    [Fact]
    public void BlockedMultiplayerAsksToRetryInsteadOfCancelling()
    {
        Click("ChallengeButton");
        Click("ZENVINIA/MainWindow/Battles");
        Click("ZENVINIA/BattleWindow/StartNewBattlePopup/Random");
        Click("ZENVINIA/MainWindow/Battles");

        // Multiplayer is blocked only after the battle exists, so only the cancel request meets
        // the connection message.
        MultiplayerState.multiplayerBlocked = true;
        Click("ZENVINIA/BattleWindow/BattlesPanel/Battle1/Cancel");
        Assert.Equal("Internet connection unavailable. Check your connection.", Text("ZENVINIA/PopupWindow/Message"));

        // Retry unblocks and refreshes; the battle is still there.
        Click("ZENVINIA/PopupWindow/Positive");
        Assert.False(MultiplayerState.multiplayerBlocked);
        Assert.Single(PlayerProfile.currentBattles);
        Assert.True(Active("ZENVINIA/BattleWindow/BattlesPanel/Battle1"));
    }

    [Fact]
    public void CareerReplyAfterClosingDoesNotReopen()
    {
        Click("ChallengeButton");
        Click("ZENVINIA/MainWindow/Career");
        Click("ZENVINIA/CareerWindow/CareerRefresh");
        // One frame lets the refresh request go out. The screen is then hidden before the reply
        // arrives, and the reply must not bring the career window back.
        Runtime.Frame();
        ZENVINIAHandler.HideChallengeScreen();
        Runtime.RunUntilIdle(2f);
        Assert.False(Active("ZENVINIA/CareerWindow"));
    }

    [Fact]
    public void ProgressIsPushedToTheCloudOnPauseAndReadBack()
    {
        Runtime.LoadScene("Splash");
        Runtime.Run(4f);
        // Extreme is unlocked after the splash scene has run, so the pause below has a change to
        // push.
        ModeManager.Me.UnlockExtremeMode(int.MaxValue);
        string cloud = Path.Combine(Runtime.DataPath, "cloud_prefs.json");
        // Deleting the file first means its presence after the pause proves the pause wrote it.
        File.Delete(cloud);

        Runtime.Pause(true);
        Assert.True(File.Exists(cloud));

        // Another device with the same cloud store.
        string other = Path.Combine(Path.GetTempPath(), "zen-cloud-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(other);
        File.Copy(cloud, Path.Combine(other, "cloud_prefs.json"));
        Runtime.Reset(other);
        // The flag is cleared before the main menu loads, so it can only come back from the copied
        // cloud file.
        ModeManager.IsExtremePersistentUnlocked = false;
        Runtime.LoadScene("MainMenu");
        Runtime.RunUntilIdle(2f);
        Assert.True(ModeManager.IsExtremePersistentUnlocked);
    }

    [Fact]
    public void WithALockedAvatarAheadEveryIntervalthPlayCountsAPromptInstead()
    {
        // Interval 2 from counter 0: the first play goes through, and the second shows the prompt
        // instead, leaving the counter at 0.
        ZENVINIAStatistics.promptChallengingInterval = 2;
        ZENVINIAStatistics.promptChallengingCounter = 0;
        try
        {
            Click("ChallengeButton");
            Click("ZENVINIA/MainWindow/Avatar");
            Click("ZENVINIA/ChooseAvatarWindow/AvatarPlay");
            Assert.False(Active("ZENVINIA/ChooseAvatarWindow"));

            Runtime.LoadScene("MainMenu");
            Runtime.RunUntilIdle(2f);
            Click("ChallengeButton");
            Click("ZENVINIA/MainWindow/Avatar");
            Click("ZENVINIA/ChooseAvatarWindow/AvatarPlay");
            Assert.True(Active("ZENVINIA/ChooseAvatarWindow"));
            Assert.Equal(0, ZENVINIAStatistics.promptChallengingCounter);
        }
        finally
        {
            // These statics survive Runtime.Reset, so they are restored even if an assertion
            // fails.
            ZENVINIAStatistics.promptChallengingInterval = 0;
            ZENVINIAStatistics.promptChallengingCounter = 0;
        }
    }
}
