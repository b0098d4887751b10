using UnityEngine;

namespace ZENVINIA {
/// <summary>
/// A Global/Country/Friends tab of the career window: a press calls its handler, and its highlight
/// shows which tab is active.
/// </summary>
public class CareerTab : MonoBehaviour
{
    public GameObject highlight;

    ZENVINIAAction onClick;

    public void Init(ZENVINIAAction onClick)
    {
        this.onClick = onClick;
    }

    public void Click()
    {
        if (onClick != null)
            onClick();
    }

    public void SetActive(bool active)
    {
        highlight.SetActive(active);
    }
}
}
