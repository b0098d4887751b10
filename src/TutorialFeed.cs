/*
 * Describes tutorial steps: each feed holds cells given by grid position and value, a message, a
 * hand target and flags for how the hand and cells behave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class TutorialCell {
	public int X;
	public int Y;
	public int Value; // to hold the cell value, used for tutorial only

	public TutorialCell () {}

	public TutorialCell (int x, int y, int val){
		X = x;
		Y = y;
		Value = val;
	}
}

[Serializable]
public class TutorialFeed {
	public List<TutorialCell> Cells;
	public string Message;

	public Vector2 TargetPos;
	public bool IsHandMove;
	public bool IsHandPump;
	public bool IsFadeCells;

	/// <summary>
	/// This constructor leaves Cells null and IsHandMove false unless they are set afterwards.
	/// </summary>
	public TutorialFeed () {}

	public TutorialFeed (List<TutorialCell> cells, string message)
	{
		this.Cells = cells;
		this.Message = message;

		//set default to handle compatibility with board 3
		this.TargetPos = Vector2.zero;
		this.IsHandMove = true;
		this.IsHandPump = false;
		this.IsFadeCells = false;

	}

	/// <summary>
	/// Uses the same flag defaults as the two-argument form and takes only TargetPos from the
	/// caller.
	/// </summary>
	public TutorialFeed (List<TutorialCell> cells, string message, Vector2 targetPos)
	{
		this.Cells = cells;
		this.Message = message;
		
		this.TargetPos = targetPos;
		this.IsHandMove = true;
		this.IsHandPump = false;
		this.IsFadeCells = false;
	}
}
