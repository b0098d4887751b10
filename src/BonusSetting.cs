/*
 * Serializable data for one bonus: trigger point, value, and an optional effect with its
 * parameter.
 */
using UnityEngine;
using System;

[Serializable]
public class BonusSetting
{
    public int BonusAt;
    public int BonusValue;
    public enum eBonusEffect { None = 0, InsertOtherValue = 1, ClearNeighbours=2 }
    public eBonusEffect BonusEffect = eBonusEffect.None;
    public int EffectParam;
}
