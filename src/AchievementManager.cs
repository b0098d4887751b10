using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What an achievement counts: a merged tile value, a score, or games played (reported by id).
/// </summary>
public enum AchievementType
{
    Combination,
    Score,
    Gameplay
}

/// <summary>
/// Holds the achievements of the game (inspector list) and reports each one once to the score
/// services when it is reached; reached ones are kept in the player's progress.
/// </summary>
public class AchievementManager : Singleton<AchievementManager>
{
    public List<Achievement> Achievements = new List<Achievement>();

    private void Awake()
    {
        Me = this;
    }

    /// <summary>
    /// Reports every achievement of this type and mode whose value is reached.
    /// </summary>
    public void CheckAchievement(int value, AchievementType type, GameModes mode)
    {
        foreach (Achievement achi in Achievements)
        {
            if (achi.AType == type && achi.Mode == mode && value >= achi.AchiValue)
            {
                ReportAchievement(achi);
            }
        }
    }

    /// <summary>
    /// Reports the achievement with this id (iOS id or pref key).
    /// </summary>
    public void FindReportAchievement(string id)
    {
        Achievement achi = Achievements.Find(a => a.IOSID == id || a.PrefKey == id);
        if (achi != null)
        {
            ReportAchievement(achi);
        }
    }

    private void ReportAchievement(Achievement achi)
    {
        List<Achievement> achieved = GUtility.Me.PProgress.Achievements;
        if (achieved.Exists(a => a.PrefKey == achi.PrefKey && a.IsAchieved))
        {
            return;
        }
        Achievement done = achi.Copy();
        done.IsAchieved = true;
        done.AchievedTime = DateTime.Now;
        achieved.Add(done);
        GameCenter.ReportAchievement(achi.IOSID, 100f);
        GUtility.Me.SavePProgres();
    }
}
