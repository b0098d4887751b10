namespace Model
{
    /// <summary>
    /// State of a board cell. Empty is the same value as Free; new tiles are written as (TileStatus)3, Filled.
    /// </summary>
    public enum TileStatus
    {
        Free = 0,
        Empty = 0,
        Blocked = 1,
        Obstacle = 2,
        Filled = 3,
        User1st = 4,
        User2nd = 5
    }
}
