/*
 * Holds the settings for one achievement: a type and an integer value, a preference key, several
 * identifier fields, a message, an analytics label and a runtime flag for whether it is achieved.
 * Instances come from the inspector through the empty constructor or from code through the full
 * constructor, and Copy duplicates the settings.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace CellConnect2 {
    [Serializable]
	public class Achievement : ICopy<Achievement> {
        /// <summary>
        /// AType is left out of XML serialization, so it must be set in the inspector or in code.
        /// </summary>
        [XmlIgnore]
        public AchievementType AType;
        [Space(10)]
        public int AchiValue;
        public string PrefKey;
        [Space(10)]
        public string IOSID;
        public string GPGID;
        public int SwarmID;
        [Space(10)]
        public string Message;
        public string AnalyticValue;

        /// <summary>
        /// IsAchieved is kept out of the inspector because it is runtime state, not a setting.
        /// </summary>
        [HideInInspector]
        public bool IsAchieved;

        public Achievement() { }
        
        /// <summary>
        /// AType and AchiValue keep their defaults here and must be assigned afterwards.
        /// </summary>
        public Achievement(int id, string ios, int swarmID, string gpid, string analyticName, string message, string prefKey = "") {
            IOSID = ios;
            SwarmID = swarmID;
            GPGID = gpid;
            Message = message;
            AnalyticValue = analyticName;
            // An empty or null prefKey falls back to IOSID.
            PrefKey = string.IsNullOrEmpty(prefKey) ? IOSID : prefKey;
        }

        /// <summary>
        /// IsAchieved is not copied, so every copy starts as not achieved.
        /// </summary>
        public Achievement Copy() {
            return new Achievement() {
                AType = AType, AchiValue = AchiValue, IOSID = IOSID, SwarmID = SwarmID, GPGID = GPGID, Message = Message, AnalyticValue = AnalyticValue, PrefKey = PrefKey   
            };
        }
    }
}
