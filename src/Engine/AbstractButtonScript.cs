using UnityEngine;
using IxlaVel.Gaming.Engine;

/// <summary>
/// Base of every pressable object (it needs a collider). ButtonDown/ButtonUp are called on press
/// and on release over the object; isClickable then tells whether the press counts: the
/// component enabled, and its Layer empty or equal to GameEngine.CurrentLayer.
/// </summary>
public abstract class AbstractButtonScript : MonoBehaviour
{
    /// <summary>
    /// The input layer this button belongs to; empty means it answers on every layer.
    /// </summary>
    public string Layer = "";
    public bool isClickable = true;
    /// <summary>
    /// A press that begins on this button does not scroll the screen behind it.
    /// </summary>
    public bool ignoreScroll;

    public abstract void ButtonDown();
    public abstract void ButtonUp();

    protected virtual bool CanAct()
    {
        return enabled
            && (string.IsNullOrEmpty(Layer) || Layer == GameEngine.CurrentLayer);
    }

    void OnMouseDown()
    {
        InputHandler.beganButton = this;
        isClickable = CanAct();
        ButtonDown();
    }

    void OnMouseUpAsButton()
    {
        isClickable = CanAct();
        ButtonUp();
    }
}
