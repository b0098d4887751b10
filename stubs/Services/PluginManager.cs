// Stand-in for the maker's native plugin hub (ads, billing, analytics, remote/local parameters,
// local notifications, store review). Ads show nothing, billing answers unpaid, analytics events
// are written to stderr, parameters come from Resources/Settings.json.
using System;

public enum PMGameState
{
    main_menu,
    gameplay,
    store
}

public enum BannerPosition
{
    bottom_center
}

public static class PluginManager
{
    public static event Action PluginManagerIsReadyEvent;
    public static event Action LoginInGCSuccessfullEvent;
    public static event Action BackFromBackgroundEvent;

    static PMGameState gameState = PMGameState.main_menu;

    /// <summary>
    /// The native side is never started here, so the plugin never reports ready.
    /// </summary>
    public static bool IsPluginManagerReady
    {
        get { return false; }
    }

    public static void SetGameState(PMGameState state)
    {
        gameState = state;
    }

    public static void LogEvent(string name)
    {
        Console.Error.WriteLine("[analytics] " + name + " (" + gameState + ")");
    }

    public static void HideBanner()
    {
    }

    public static void ShowBannerWithVariant(string variant, BannerPosition position)
    {
    }

    public static void ShowInterstitial(string variant)
    {
    }

    /// <summary>
    /// No ad network is reached, so a rewarded video is never ready.
    /// </summary>
    public static bool IsRewardedVideoAvailable()
    {
        return false;
    }

    public static void ClearReceivedLocalNotifications()
    {
    }

    /// <summary>
    /// Price of a store product as the billing store lists it; "0" when the product is unknown.
    /// </summary>
    public static string GetInappPriceWithoutSpecialCharacters(string productId)
    {
        string price = SettingsFile.Get("inapp", productId);
        return string.IsNullOrEmpty(price) ? "0" : price;
    }

    public static string GetLocalParameter(string key)
    {
        return SettingsFile.Get("local", key);
    }

    public static bool IsInReview()
    {
        return false;
    }

    public static void DisplayAppReviewPage(string appId)
    {
        Console.Error.WriteLine("[store] review page of " + appId);
    }

    /// <summary>
    /// Redeem-code flow: there is no code server, so nothing is ever rewarded.
    /// </summary>
    public static void GetRewardForCode()
    {
        Console.Error.WriteLine("[store] redeem code: no code server");
    }

    public static bool IsFacebookLoggedIn()
    {
        return false;
    }
}
