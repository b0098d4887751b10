using UnityEngine;
using UnityEngine.Internal;
using Xunit;

// What the scene tests do as the player does: find an object on screen, click it, read its text.
static class Play
{
    public static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, "no active " + path);
        return go;
    }

    public static void Click(string path, float seconds = 1f)
    {
        Runtime.Click(Find(path));
        Runtime.Run(seconds);
    }

    public static string Text(string path)
    {
        return Find(path).GetComponent<TextMesh>().text;
    }
}
