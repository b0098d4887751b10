/*
 * Serializable look of one cell value: text size, position, outline flag and colours for text,
 * shadow, background and outline, defaulting to white on black.
 */
using UnityEngine;
using System;

[Serializable]
public class ColorInfo
{
    public int CellValue;
    public float CharacterSize;
    public Vector3 Pos;
    public bool IsOutline;

    public float E2DSize = 0.01f;
    public Color Text = new Color(1f, 1f, 1f, 1f);
    public Color CellShadow = new Color(1f, 1f, 1f, 1f);
    public Color BG = new Color(0f, 0f, 0f, 1f);
    public Color TextOutline = new Color(0f, 0f, 0f, 1f);
}
