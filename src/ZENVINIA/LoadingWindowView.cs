using UnityEngine;

namespace ZENVINIA {
/// <summary>
/// The loading overlay's text.
/// </summary>
public class LoadingWindowView : WindowView
{
    public TextMesh text;

    public void Show(string key, string text)
    {
        this.text.text = text;
    }
}
}
