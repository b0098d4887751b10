/// <summary>
/// Names posted through NotificationCentre. Each value is the name of the observer method it calls.
/// </summary>
public static class Notifications
{
    public const string ChangeMode = "ChangeMode";
    public const string ExtremeModeScreenUseCoins = "ExtremeModeScreenUseCoins";
    public const string ExtremeModeScreenVideo = "ExtremeModeScreenVideo";
    public const string HideUnlockExtremeModeScreen = "HideUnlockExtremeModeScreen";
    public const string NoThanksExtremeModeScreen = "NoThanksExtremeModeScreen";
    public const string NoThanksPowerUpsButton = "NoThanksPowerUpsButton";
    public const string ShowGameOver = "ShowGameOver";
    public const string ShowMainMenu = "ShowMainMenu";
    public const string ShowUnlockExtremeModeScreen = "ShowUnlockExtremeModeScreen";
    public const string TutorialEndPopupClose = "TutorialEndPopupClose";
}
