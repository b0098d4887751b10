/*
 * Holds one achievement's definition and whether and when it was achieved. The definition is a
 * value, a save key, per-platform plugin ids, a message and an analytics value. Copy duplicates
 * the definition only.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;



[Serializable]
public class Achievement : ICopy<Achievement>
{

    /// <summary>
    /// XmlIgnore keeps AType and Mode out of XML serialization, so neither is restored from saved
    /// XML.
    /// </summary>
    [XmlIgnore]
    public AchievementType AType;

    [XmlIgnore]
    public GameModes Mode;

    [Space(10)]
    public int AchiValue;
    public string PrefKey;

    //Plugin Id
    [Space(10)]
    public string IOSID;
    public string GPGID;
    public int SwarmID;
 

    //Messages
    [Space(10)]
    public string Message;

    public string AnalyticValue;

    [HideInInspector]
    public bool IsAchieved;
    
    [HideInInspector]
    public System.DateTime AchievedTime;

    public Achievement()
    {

    }
    
    public Achievement(int id, string ios, int swarmID, string gpid, string analyticName, string message, string prefKey = "")
    {
        IOSID = ios;
        SwarmID = swarmID;
        GPGID = gpid;
        Message = message;
        AnalyticValue = analyticName;
        // An empty or null prefKey falls back to IOSID; e.g. prefKey "" with ios "a1" gives
        // PrefKey "a1".
        PrefKey = string.IsNullOrEmpty(prefKey) ? IOSID : prefKey;
    }

    /// <summary>
    /// Copies the definition fields only; Mode, IsAchieved and AchievedTime keep their defaults in
    /// the copy.
    /// </summary>
    public Achievement Copy()
    {
        return new Achievement() 
                {
                        AType = AType, 
                        AchiValue = AchiValue,
                        IOSID = IOSID,
                        SwarmID = SwarmID,
                        GPGID = GPGID,
                        Message = Message,
                        AnalyticValue = AnalyticValue,
                        PrefKey = PrefKey
                    };
    }


}
