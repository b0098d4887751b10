using System;

/// <summary>
/// One queued "next" number: the value to spawn, the tile status it gets, its index in
/// CurEMode.ValueGen and the glyph string shown in the next-numbers font.
/// </summary>
[Serializable]
public class RandValueInfo
{
    public int Fill;
    public int Status;
    public int Index;
    public string BFontKey;
}
