/// <summary>
/// Multiplayer settings of a Mode: how new numbers come in, when the turn changes and which cells a
/// player may use.
/// </summary>
public enum MPCellGenrate
{
    Auto
}

public enum MPTurnChnage
{
    OnTimeNMove
}

public enum CellAccess
{
}
