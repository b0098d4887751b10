/*
 * Persistent singleton holding the extreme-mode unlock state. A saved flag read from prefs in
 * Awake and a per-match flag each unlock the mode on their own. The score and coin thresholds are
 * read from remote parameters on every access.
 */
using UnityEngine;

public class ModeManager : MonoBehaviour
{
    public static ModeManager Me = null;

    public static bool IsExtremePersistentUnlocked; // should be savead some where after paying or after getting n points
    public static bool IsExtremeTemporaryUnlocked;  // avaliable on current match

    public static bool IsExtremeModeUnlocked { get { return IsExtremePersistentUnlocked || IsExtremeTemporaryUnlocked; } }

    void Awake()
    {
        Me = this;
        DontDestroyOnLoad(gameObject);
        // The unlock is stored as the value 5; any other stored value counts as locked.
        IsExtremePersistentUnlocked = AppleTVPrefs.GetInt("ExtremeModeUnlocked") == 5;
    }

    public int ScoreToUnlockExtreme
    {
        get 
        {
            // A missing or non-numeric parameter falls back to 0, so any non-negative score then
            // meets the threshold.
            string strParam = GUtility.Me.GetValvitixRemoteParameter("GAME_SCORE_TO_UNLOCK_EXTREME");
            if (string.IsNullOrEmpty(strParam))
                return 0;

            int numParam;
            if (!int.TryParse(strParam, out numParam))
                numParam = 0;

            return numParam; 
        }
    }

    public int CoinsToUnlockExtreme
    {
        get
        {
            // Falls back to 300 coins when the parameter is missing or not a whole number.
            string strParam = GUtility.Me.GetValvitixRemoteParameter("GAME_COINS_TO_UNLOCK_EXTREME");
            if (string.IsNullOrEmpty(strParam))
                return 300;

            int numParam;
            if (!int.TryParse(strParam, out numParam))
                numParam = 300;

            return numParam;
        }
    }
    
    /// <summary>
    /// Saves the unlock once the score reaches the threshold; a player who is already unlocked
    /// causes no write, and a lower score changes nothing.
    /// </summary>
    public void UnlockExtremeMode(int score)
    {
        if (ScoreToUnlockExtreme <= score)
        {
            if (!IsExtremePersistentUnlocked)
            {
                IsExtremePersistentUnlocked = true;
                AppleTVPrefs.SetInt("ExtremeModeUnlocked", 5);
            }
        }
    }
}
