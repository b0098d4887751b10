// Stand-in for Game Center / Google Play Games achievements (the score services).
// The player is never signed in; achievement reports are kept in memory for this run and written to the log.
using System.Collections.Generic;

public static class GameCenter
{
    public static readonly Dictionary<string, float> ReportedAchievements = new Dictionary<string, float>();

    public static void ReportAchievement(string id, float percent)
    {
        ReportedAchievements[id] = percent;
        System.Console.Error.WriteLine("[GameCenter] achievement " + id + " " + percent + "% (not signed in, kept locally)");
    }
}
