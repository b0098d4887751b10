using System;
using UnityEngine;
using ZENVINIA;

/// <summary>
/// Data of the weekly event ("brawl"): which event mode is on, the player's best score and place in it
/// as the game server reports them, and the reward earned by the place held in an event that has ended.
/// The events follow each other week by week, Brawl1 to Brawl5 in turn (GameModesHandler).
/// </summary>
public class BrawlsDataHandler : MonoBehaviour
{
    public static BrawlsDataHandler instance;

    /// <summary>
    /// Raised when the server's answer about the current event has arrived.
    /// </summary>
    public static event Action OnStatsUpdate;

    /// <summary>
    /// GameModes value of the running event, 4..8; 0 until UpdateBrawlsData has run.
    /// </summary>
    public static int mode;
    public static int score;
    public static int rank;
    public static int previousRank;
    public static int rewards;
    public static int rewardRank;
    public static DateTime endTime;

    /// <summary>
    /// Coins for places 1, 2, 3...; the last entry is paid for every lower place.
    /// </summary>
    public int[] rewardsByRank = new int[] { 300, 200, 100, 50 };
    public int topScores = 100;

    /// <summary>
    /// Weeks are counted from Monday 5 January 1970, UTC; a new event starts every Monday.
    /// </summary>
    static readonly DateTime firstWeek = new DateTime(1970, 1, 5, 0, 0, 0, DateTimeKind.Utc);

    void Awake()
    {
        instance = this;
    }

    public static int GetWeek(DateTime utcNow)
    {
        return (int)Math.Floor((utcNow - firstWeek).TotalDays / 7);
    }

    public static int GetModeOfWeek(int week)
    {
        int n = GameModesHandler.numberOfBrawls;
        return GameModesHandler.brawlStartIndex + ((week % n) + n) % n;
    }

    public static bool IsBrawlAvailable()
    {
        return GameModesHandler.IsBrawlMode(mode) && DateTime.UtcNow < endTime && GUtility.Me.IsTutorialCompleted();
    }

    public static bool IsCurModeBrawl()
    {
        return GUtility.Me.CurPMode != null && GameModesHandler.IsBrawlMode(GUtility.Me.CurPMode.ModeName);
    }

    public static string GetCurrentBrawlNameKey()
    {
        return GameModesHandler.GetBrawlTitleKey((GameModes)mode);
    }

    /// <summary>
    /// Remembers the current place, so the next look at the event board can show how far it moved.
    /// </summary>
    public static void SetPreviousRanks()
    {
        previousRank = rank;
    }

    public static void ClearRewardData()
    {
        rewards = 0;
        rewardRank = 0;
        PlayerPrefs.DeleteKey("BrawlRewardRank");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Works out the running event from today's date, pays out the place held in an ended event and asks
    /// the server for the player's score and place in the running one. afterGame tells a call from the game-over
    /// screen from one of the carousel; both ask the same.
    /// </summary>
    public void UpdateBrawlsData(bool afterGame)
    {
        int week = GetWeek(DateTime.UtcNow);
        if (GameModesHandler.IsBrawlMode(mode) && GetModeOfWeek(week) != mode)
        {
            // A new event: the places of the ended one mean nothing for it.
            score = 0;
            rank = 0;
            previousRank = 0;
        }
        mode = GetModeOfWeek(week);
        endTime = firstWeek.AddDays((week + 1) * 7);

        int rankWeek = PlayerPrefs.GetInt("BrawlRankWeek", week);
        int endedRank = PlayerPrefs.GetInt("BrawlRank", 0);
        if (rankWeek < week && endedRank > 0)
        {
            // The event of that week has ended: its place earns the reward, kept until it is paid.
            PlayerPrefs.SetInt("BrawlRewardRank", endedRank);
            PlayerPrefs.DeleteKey("BrawlRank");
            PlayerPrefs.Save();
        }
        rewardRank = PlayerPrefs.GetInt("BrawlRewardRank", 0);
        rewards = rewardRank > 0 ? rewardsByRank[Mathf.Min(rewardRank, rewardsByRank.Length) - 1] : 0;

        // Without the server's client (not up yet) the event's stats stay as they are.
        if (Client.Instance == null)
        {
            return;
        }
        Request request = ZENVINIARequests.GetGlobalHighscores(GotBrawlHighscores, GameModesHandler.GetBrawlName((GameModes)mode), topScores, null);
        request.type = Request.Type.GetGlobalHighscores;
        Client.Instance.requestQueue.Add(request);
    }

    void GotBrawlHighscores(Ranking[] rankings, Ranking user, int totalRecordsCount, int? timeToReset, int? week)
    {
        if (user != null && user.realRank > 0)
        {
            score = user.score;
            rank = user.realRank;
            // The place is kept for the reward that the event pays when it has ended.
            PlayerPrefs.SetInt("BrawlRankWeek", GetWeek(DateTime.UtcNow));
            PlayerPrefs.SetInt("BrawlRank", rank);
            PlayerPrefs.Save();
        }

        if (OnStatsUpdate != null)
        {
            OnStatsUpdate();
        }
    }
}
