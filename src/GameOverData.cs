/// <summary>
/// Why a board game ended.
/// </summary>
public enum GameOverReason
{
    None,
    YouLeave,
    BoardFill,
    HighScore
}

/// <summary>
/// Sent with "ShowGameOver": the reason and the match status text ("win..." for a won match).
/// </summary>
public class GameOverData
{
    public GameOverReason Reason = GameOverReason.None;
    public string Status = string.Empty;
}
