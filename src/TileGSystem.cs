using UnityEngine;
using System;

/// <summary>
/// Plain serializable data; nothing here checks the values or their ranges.
/// </summary>
[Serializable]
public class TileGSystem {
	//each cell value
	public int ECell;
	//which number for get random block
	public int GenNumber;
	//wideth
	public int Width;
}
