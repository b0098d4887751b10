using UnityEngine;
using ZENVINIA;

/// <summary>
/// The game's entry into the challenge kit: shows and hides its screens, reports scores and
/// carries the Facebook login state (the same state PluginManager.IsFacebookLoggedIn reports).
/// </summary>
public static class ZENVINIAHandler
{
    public static event ZENVINIAAction LoggedIn;
    public static event ZENVINIAAction LoggedOut;

    public static bool IsLoggedInToFB()
    {
        return PluginManager.IsFacebookLoggedIn();
    }

    /// <summary>
    /// Logged in to the kit's own server, which happens once the client has the player's data.
    /// </summary>
    public static bool IsLoggedIn()
    {
        return Client.Instance != null && Client.Instance.connectedToServer && Client.Instance.playerDataSet;
    }

    public static void LoginToFB()
    {
        OnTracking(ZENVINIATrackingType.LoginToFB);
        ZENVINIAManager.Instance.fbHandler.Login(success =>
        {
            if (success)
            {
                if (LoggedIn != null)
                    LoggedIn();
            }
            else
                ZENVINIASingleton<ScreenControl>.Instance.popupWindowControl.Show("FacebookLoginFailed", "Facebook login failed.", null);
        });
    }

    public static void LogoutFromFB()
    {
        ZENVINIAManager.Instance.fbHandler.Logout();
        if (LoggedOut != null)
            LoggedOut();
    }

    public static void OnTracking(ZENVINIATrackingType type)
    {
        PluginManager.LogEvent("ZENVINIA_" + type);
    }

    /// <summary>
    /// Sends the player's best score in category (null for the classic board) to the kit's server.
    /// </summary>
    public static void ReportHighscore(int score, string category)
    {
        if (Client.Instance == null)
            return;
        Client.Instance.requestQueue.Add(ZENVINIARequests.ReportHighscore(score, category));
    }

    /// <summary>
    /// The challenge (career) screen with the rankings of the weekly event being played, or of the
    /// checked category; endScreen picks the end-of-game view.
    /// </summary>
    public static void ShowChallengeScreen(bool weekMode, bool endScreen)
    {
        string category = weekMode ? GameModesHandler.GetBrawlName(Singleton<GUtility>.Me.CurPMode.ModeName) : ZENVINIAManager.Instance.checkedCategory;
        ZENVINIASingleton<ScreenControl>.Instance.careerWindowControl.challengeModeScreenControl.Show(category, endScreen);
    }

    public static void HideChallengeScreen()
    {
        ScreenControl screen = ZENVINIASingleton<ScreenControl>.Instance;
        if (screen == null)
            return;
        screen.careerWindowControl.Hide();
    }

    public static void HideAllScreens()
    {
        ScreenControl screen = ZENVINIASingleton<ScreenControl>.Instance;
        if (screen == null)
            return;
        screen.HideAll();
    }

    /// <summary>
    /// Starts the challenge game: at the game over the game's own replay; from the main menu, where no
    /// game over answers that, the classic game, whose scores the default category ranks.
    /// </summary>
    public static void StartChallengeGame(bool fromChallengeScreen)
    {
        if (fromChallengeScreen)
            HideChallengeScreen();
        if (GameOverMenu.ins == null)
            Singleton<GUtility>.Me.StartClassicMode();
        else
            SingletonAuto<NotificationCentre>.Me.PostNotification(new IxlaVel.Gaming.Engine.Notifications.Notification(ZENVINIAManager.Instance, "ReplyGame", new ButtonEventArgs()));
    }

    public static void OnGoldSingleChallenger()
    {
        StartChallengeGame(false);
    }

    public static void OnSilverSingleChallenger()
    {
        StartChallengeGame(false);
    }

    public static void OnBronzeSingleChallenger()
    {
        StartChallengeGame(false);
    }
}
