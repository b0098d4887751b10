using UnityEngine;

namespace ZENVINIA {
/// <summary>
/// The loading overlay's text; the key tells which wait it is.
/// </summary>
public class LoadingWindowView : WindowView
{
    public TextMesh text;

    [HideInInspector]
    public string key;

    public void Show(string key, string text)
    {
        this.key = key;
        this.text.text = text;
    }
}
}
