/*
 * A serializable pair of integers, BonusAt and BonusValue, describing one bonus entry.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace CellConnect2 {
    [Serializable]
    public class BonusSetting {
        public int BonusAt;
        public int BonusValue;
    }
}
