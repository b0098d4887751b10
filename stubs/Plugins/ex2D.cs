// Stands in for the ex2D plugin (2D sprites and bitmap-font text): plain holders of what the
// game sets; nothing is drawn. The engine's `show` prints exSpriteFont.text like a TextMesh.
using UnityEngine;

namespace ex2D
{
}

public class exSprite : MonoBehaviour
{
}

public class exSpriteFont : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
    public Vector2 scale = Vector2.one;
    public Camera renderCamera;

    /// <summary>
    /// Rebuilds the text mesh from the current settings; there is no mesh here.
    /// </summary>
    public void Commit()
    {
    }
}
