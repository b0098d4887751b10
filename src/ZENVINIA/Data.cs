using UnityEngine;
using System.Collections.Generic;

namespace ZENVINIA {
/// <summary>
/// A battle of the player's on the server; a random battle has no opponent until one joins.
/// </summary>
public class Battle
{
    public string battleId;
    public string playerId;
    public string category;
    public bool isRandom;
    public string opponentName;
}

/// <summary>
/// One line of a leaderboard. realRank counts from 1.
/// </summary>
public class Ranking
{
    public int realRank;
    public string playerId;
    public string name;
    public string country;
    public int score;
    /// <summary>The player's picture; there is none until a picture is downloaded.</summary>
    public Sprite sprite;
}

/// <summary>
/// A challenge category (a leaderboard of its own).
/// </summary>
[System.Serializable]
public class Category
{
    public string categoryId;
}

/// <summary>
/// A character the player challenges with; avatars not owned are unlocked by a video.
/// </summary>
[System.Serializable]
public class Avatar
{
    public int avatarId;
    public string name;
    public bool owned;
}

public enum ChallengeRankingFilter { Global, Country, Friends }

public enum ChallengeRankingType { HighscoreFreeAchievements, HighscoreAdditive }

public enum PopupMode { PositiveOnly, PositiveAndNegative }

/// <summary>
/// What the kit knows of the player between screens.
/// </summary>
public static class PlayerProfile
{
    public static Battle[] currentBattles;
    public static int positionInRanking;
    public static List<Ranking> currentFriendsHighscores = new List<Ranking>();
}

/// <summary>
/// The kit's state flags, shared by its windows and the game.
/// </summary>
public static class MultiplayerState
{
    public static bool touchesEnabled = true;
    public static bool multiplayerBlocked = false;
    public static bool isFullControlOnMulti = false;
    /// <summary>True while the challenge is the weekly event (brawl) rather than the checked category.</summary>
    public static bool weekMode = true;
}

/// <summary>
/// The kit's settings. An auto-refresh time of 0 or less turns the battles auto-refresh off.
/// </summary>
public static class MultiplayerSettings
{
    public static float timeToAutoRefresh = 30f;
    public static int topScores = 50;
}

/// <summary>
/// Counters of the unlock-avatar prompts; an interval of 0 or less never prompts.
/// </summary>
public static class ZENVINIAStatistics
{
    public static int promptChallengedCounter;
    public static int promptChallengedInterval;
    public static int promptChallengedFreeCounter;
    public static int promptChallengedFreeInterval;
    public static int promptChallengingCounter;
    public static int promptChallengingInterval;
    public static int promptChallengingFreeCounter;
    public static int promptChallengingFreeInterval;
}

/// <summary>
/// Set when a rewarded video unlocks the chosen avatar for one game.
/// </summary>
public static class AvatarForVideoManager
{
    public static bool videoWatched = false;
}

/// <summary>
/// Waits in real time, unaffected by Time.timeScale.
/// </summary>
public static class WaitForSecondsRealTime
{
    public static System.Collections.IEnumerator Wait(float seconds)
    {
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end)
            yield return null;
    }
}

/// <summary>
/// The kit's configuration: avatars and categories as set on the ZENVINIAManager.
/// </summary>
public static class ConfigurationManager
{
    public static List<Avatar> GetAvatars()
    {
        return ZENVINIAManager.Instance.avatars;
    }

    public static List<Category> GetCategories()
    {
        return ZENVINIAManager.Instance.categories;
    }

    public static Avatar GetAvatar(int avatarId)
    {
        return GetAvatars().Find(a => a.avatarId == avatarId);
    }

    /// <summary>
    /// The first avatar not owned after the given one, or the given one itself when it is the
    /// last; null when there is none.
    /// </summary>
    public static Avatar GetLowestUnavailableAvatarAboveOrEqualIfMaxGiven(int avatarId)
    {
        List<Avatar> avatars = GetAvatars();
        int index = avatars.IndexOf(GetAvatar(avatarId));
        for (int i = index == avatars.Count - 1 ? index : index + 1; i < avatars.Count; i++)
            if (!avatars[i].owned)
                return avatars[i];
        return null;
    }

    /// <summary>
    /// The first avatar not owned after the given one; null when all after it are owned.
    /// </summary>
    public static Avatar GetLowestUnavailableAvatarAboveGiven(int avatarId)
    {
        List<Avatar> avatars = GetAvatars();
        for (int i = avatars.IndexOf(GetAvatar(avatarId)) + 1; i < avatars.Count; i++)
            if (!avatars[i].owned)
                return avatars[i];
        return null;
    }
}
}
