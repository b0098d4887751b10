using UnityEngine;

/// <summary>
/// The wallet's coin icon swelling as the flying coins land on it.
/// </summary>
public class AnimAddCoins : MonoBehaviour
{
    public Transform icon;

    public void AnimCoin(float progress)
    {
        icon.localScale = Vector3.one * (1f + 0.3f * (1f - progress));
    }

    public void Reset()
    {
        icon.localScale = Vector3.one;
    }
}
