/*
 * Maps brawl game modes to string names and back, and tests whether a mode index lies in the brawl
 * range. The reverse lookup is a dictionary built lazily on the first GetBrawlNumber call. It
 * holds the names GetBrawlName returns for indices brawlStartIndex through brawlStartIndex +
 * numberOfBrawls - 1.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameModesHandler
{
    /// <summary>
    /// With these values the brawl range is indices 4 to 8 inclusive; Init and both IsBrawlMode
    /// overloads share this range.
    /// </summary>
    public const int brawlStartIndex = 4;
    public const int numberOfBrawls = 5;
    static Dictionary<string, int> BrawlNameToNumber;
    static bool isInitialized = false;

    static void Init()
    {
        BrawlNameToNumber = new Dictionary<string, int>();
        for (int i = brawlStartIndex; i < brawlStartIndex + numberOfBrawls; i++)
        {
            BrawlNameToNumber.Add(GetBrawlName((GameModes)i), i);
        }

        isInitialized = true;
    }

    public static string GetBrawlName(GameModes mode)
    {
        switch (mode)
        {
            case GameModes.Brawl1:
                return "Mind_the_gap";
            case GameModes.Brawl2:
                return "Without_one";
            case GameModes.Brawl3:
                return "Board_presence";
            case GameModes.Brawl4:
                return "Decorating_spree";
            case GameModes.Brawl5:
                return "In_the_clouds";
            case GameModes.Brawl6:
                return "Bang";
            default:
                return string.Empty;
        }
    }

    public static int GetBrawlNumber(string name)
    {
        if (!isInitialized)
        {
            Init();
        }

        // A name not produced by GetBrawlName for indices 4 to 8 returns -1 rather than throwing.
        if (BrawlNameToNumber.ContainsKey(name))
        {
            return BrawlNameToNumber[name];
        }
        else
        {
            return -1;
        }
    }

    public static string GetBrawlTitleKey(GameModes mode) { return mode.ToString() + "Name"; }
    public static string GetBrawlDescriptionKey(GameModes mode) { return mode.ToString() + "Description"; }

    public static bool IsBrawlMode(GameModes mode)
    {
        int i = (int)mode;
        // E.g. 8 gives true, while 3 and 9 give false.
        return i >= brawlStartIndex && i < brawlStartIndex + numberOfBrawls;
    }

    public static bool IsBrawlMode(int mode)
    {
        return mode >= brawlStartIndex && mode < brawlStartIndex + numberOfBrawls;
    }
}
