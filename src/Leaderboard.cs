/*
 * Serializable pairing of a leaderboard type with its id in each of three platform plugins.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class Leaderboard
{

    [Space(10)]
    public LeaderboardType LType;

    //Plugin ID
    [Space(10)]
    public string LBoardIOS;

    public string LBoardGPGService;

    public int LBoardSwarm;
}
