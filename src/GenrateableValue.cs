/*
 * Serializable settings for one value the board can generate, with a spawn particle prefab; Print
 * writes every field except particleOnSpawn to the Unity console.
 */
using UnityEngine;
using System;

[Serializable]
public class GenrateableValue
{

    public int Value;
    public string BFValue;

    public int MinEmptyTileToGen = -1;
    public int MinTileBeforeThis = -1;
    public bool IsGentrate = true;
    public GameObject particleOnSpawn;

    public void Print()
    {
        Debug.Log("Value " + Value + " ,BFValue " + BFValue + ",MinEmptyTileToGen " + MinEmptyTileToGen + ",MinTileBeforeThis " + MinTileBeforeThis + ",IsGentrate " + IsGentrate);
    }
}
