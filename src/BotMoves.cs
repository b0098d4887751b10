using System;
using System.Collections.Generic;

/// <summary>
/// A filled tile the bot may move: its current equal-value chain and every empty cell it could go to.
/// </summary>
public class CellTarget
{
    public Model.Tile Slot;
    public List<string> CurChain = new List<string>();
    public List<DestiInfo> Desti = new List<DestiInfo>();
}

/// <summary>
/// One destination of a CellTarget; sorted by path length.
/// </summary>
public class DestiInfo : IComparable<DestiInfo>
{
    public Model.Tile Dest;
    public bool SameChain;
    public List<string> NewChain = new List<string>();
    public int Steps;
    public bool IsBlocked;

    public int CompareTo(DestiInfo other)
    {
        return Steps.CompareTo(other.Steps);
    }
}

/// <summary>
/// The simulated outcome of one bot move.
/// </summary>
public class MoveResult
{
    public Model.Tile OTile;
    public Model.Tile DTile;
    public bool IsBlocked;
    public bool IsMearge;
    public bool IsOnEadge;
    public int DENeighbours;
    public int DFNeighbours;
    public int MoveStep;
    public int PosScore;
    public int ChainLength;
    public int ChainValue;
}

/// <summary>
/// How a bot opponent plays (GUtility.BotTypes): its timings and which moves it prefers. The
/// comparers are IComparer&lt;MoveResult&gt; classes named by type.
/// </summary>
[Serializable]
public class BotType
{
    public List<BotTiming> Timing = new List<BotTiming>();
    public bool IsCreateSameChain;
    public bool IsCreateSmallChain;
    public string CombinatonComparer;
    public string NonCombinatonComparer;
}

/// <summary>
/// Bot timing used while its lead over the opponent is above Score4Dif: waits between moves (NM)
/// and between its two taps (NT), and how often it tries a blocked move.
/// </summary>
[Serializable]
public class BotTiming
{
    public int BlockMoveAfter;
    public float MinTimeNM;
    public float MaxTimeNM;
    public float MinTimeNT;
    public float MaxTimeNT;
    public float Score4Dif;
}
