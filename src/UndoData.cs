using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class UndoData{

	// to hold last board for restore when undo used or reload
	public string LastBoard;
	  
	/// <summary>
	/// Only LastBoard is written to XML; after a reload the score is 0 and the next list is empty.
	/// </summary>
	[XmlIgnore]
	public int LastScore;

	[XmlIgnore]
	public List<RandValueInfo> LastNext;

	public UndoData () {
		LastBoard = string.Empty;
		LastScore = 0;
		LastNext = new List<RandValueInfo>();
	}
}
