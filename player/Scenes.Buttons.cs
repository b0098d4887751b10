using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// A screen button as the game has them: a GameObject NAME under parent with a BoxCollider2D
    /// and the game's Button, whose click posts notificationName with Data data. With a layer, it
    /// acts only while GameEngine.CurrentLayer is that layer.
    /// </summary>
    public static Button Btn(string name, Transform parent, string notificationName, string data = "", string layer = "")
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.AddComponent<BoxCollider2D>();
        Button button = go.AddComponent<Button>();
        button.Layer = layer;
        button.ClickEvent.Add(new ButtonClickEvent { NotificationName = notificationName, EventData = new ButtonEventArgs(button, data, go) });
        return button;
    }
}
