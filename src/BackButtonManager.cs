using UnityEngine;

/// <summary>
/// Device back button gate: animations lock it, and a screen that has settled frees every lock.
/// </summary>
public class BackButtonManager : MonoBehaviour
{
    public static BackButtonManager Instance;

    /// <summary>
    /// Set while the player drags a piece in the second game.
    /// </summary>
    public static bool isPlayerDragging;

    int locks;

    void Awake()
    {
        Instance = this;
    }

    public void Lock()
    {
        locks++;
    }

    public void Unlock()
    {
        if (locks > 0)
        {
            locks--;
        }
    }

    public void LockFree()
    {
        locks = 0;
    }
}
