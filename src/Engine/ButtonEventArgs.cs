using System;
using UnityEngine;

/// <summary>
/// Data a button posts with its notification: Data is the button's string (never null), Container
/// the pressed button's GameObject.
/// </summary>
[Serializable]
public class ButtonEventArgs : EventArgs
{
    [NonSerialized]
    public object Sender;
    public string Data = "";
    public GameObject Container;

    public ButtonEventArgs()
    {
    }

    public ButtonEventArgs(object sender, string data, GameObject container)
    {
        Sender = sender;
        Data = data;
        Container = container;
    }
}
