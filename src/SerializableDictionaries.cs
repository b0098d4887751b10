using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dictionaries that can be filled as mode settings.
/// </summary>
public static class SerializableDictionaries
{
    /// <summary>
    /// Tile value to the icon shown instead of its number.
    /// </summary>
    [Serializable]
    public class IntSpriteDictionary : Dictionary<int, Sprite>
    {
    }
}
