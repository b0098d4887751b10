/*
 * Flies a single coin object from one transform to another count times in a row, each flight
 * taking duration/count seconds of unscaled time, and raises the progress event with i/count after
 * each arrival. PlayAnimCoins stops any running sequence and starts again from the first coin;
 * HideCoins stops it and hides the coin.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coins flying from the earned-coins label to the wallet on a game-over screen. Progress (0..1)
/// is reported each time a coin arrives.
/// </summary>
public class AnimCoins : MonoBehaviour
{
    public event Action<float> eventAnimCoinsProgress;

    public GameObject coin;
    public Transform from;
    public Transform to;

    public void PlayAnimCoins(int count = 10, float duration = 1f)
    {
        StopAllCoroutines();
        StartCoroutine(AnimCoinsCoro(count, duration));
    }

    public void HideCoins()
    {
        StopAllCoroutines();
        coin.SetActive(false);
    }

    private IEnumerator AnimCoinsCoro(int count, float duration)
    {
        // With count 10 and duration 1, step is 0.1 s, so t grows by about ten times each frame's
        // duration. A count of 0 skips the loop and only hides the coin.
        float step = duration / count;
        for (int i = 1; i <= count; i++)
        {
            coin.SetActive(true);
            // from and to are read every frame, so moving either transform mid-flight bends the
            // path.
            for (float t = 0f; t < 1f; t += Time.unscaledDeltaTime / step)
            {
                coin.transform.position = Vector3.Lerp(from.position, to.position, t);
                yield return null;
            }
            // The last loop frame leaves t just below 1, so the coin is snapped onto the target
            // before the progress is reported.
            coin.transform.position = to.position;
            if (eventAnimCoinsProgress != null)
            {
                eventAnimCoinsProgress((float)i / count);
            }
        }
        coin.SetActive(false);
    }
}
