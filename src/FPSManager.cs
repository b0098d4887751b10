using UnityEngine;

/// <summary>
/// Frame rate of the app: the full rate is asked for again whenever a screen changes.
/// </summary>
public static class FPSManager
{
    public const int ActiveFrameRate = 60;

    public static void Reset()
    {
        Application.targetFrameRate = ActiveFrameRate;
    }
}
