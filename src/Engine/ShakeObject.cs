using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the object's local position by up to magnitude for duration seconds, then puts it
/// back.
/// </summary>
public class ShakeObject : MonoBehaviour
{
    public float duration = 0.3f;
    public float magnitude = 0.1f;

    private bool isShaking;
    private Vector3 restPosition;

    public void Shake()
    {
        if (!isShaking)
        {
            restPosition = transform.localPosition;
        }
        StopCoroutine("ShakeCoro");
        StartCoroutine("ShakeCoro");
    }

    IEnumerator ShakeCoro()
    {
        isShaking = true;
        float time = 0;
        while (time < duration)
        {
            time += Time.unscaledDeltaTime;
            transform.localPosition = restPosition + new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0);
            yield return null;
        }
        transform.localPosition = restPosition;
        isShaking = false;
    }
}
