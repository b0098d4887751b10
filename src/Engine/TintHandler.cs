using UnityEngine;

/// <summary>
/// A full-screen tint sprite: sets its colour at once or fades its colour or alpha over time.
/// </summary>
public class TintHandler : MonoBehaviour
{
    private SpriteRenderer tint;

    private SpriteRenderer Tint
    {
        get
        {
            if (tint == null)
            {
                tint = GetComponent<SpriteRenderer>();
            }
            return tint;
        }
    }

    public void SetColor(Color c)
    {
        bTween.instance.Stop(gameObject);
        Tint.color = c;
    }

    public void SetColor(Color c, float alpha)
    {
        c.a = alpha;
        SetColor(c);
    }

    public void ColorTo(Color c, float time)
    {
        bTween.instance.ColorTo(Tint, c, time, bTween.eLoopType.None, Ease.Linear, true);
    }

    public void AlphaTo(float alpha, float time)
    {
        bTween.instance.AlphaTo(Tint, alpha, time, bTween.eLoopType.None, Ease.Linear, true);
    }
}
