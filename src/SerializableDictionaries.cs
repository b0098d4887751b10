using System;
using System.Collections.Generic;
using UnityEngine;

namespace SerializableDictionaries
{
    /// <summary>
    /// A dictionary that can be filled as inspector settings.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }

    /// <summary>
    /// Tile value to the icon shown instead of its number.
    /// </summary>
    [Serializable]
    public class IntSpriteDictionary : SerializableDictionary<int, Sprite>
    {
    }
}
