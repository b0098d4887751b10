using UnityEngine;

namespace ZENVINIA {
/// <summary>
/// Base of the kit's windows: Show activates and registers the window, Hide deactivates and
/// unregisters it. A window taking full control marks multiplayer as owning the screen while it
/// is shown.
/// </summary>
public class WindowControl : MonoBehaviour
{
    public bool isTakingFullControl = true;

    [HideInInspector]
    public bool isInitialized = false;
    [HideInInspector]
    public bool isRegistered = false;

    /// <summary>The windows' own Init calls this first; the base has nothing to set up.</summary>
    protected void Init()
    {
    }

    /// <summary>
    /// False when the window may not open: a full-control window while multiplayer is blocked.
    /// A window already shown shows again.
    /// </summary>
    protected bool Show()
    {
        if (isTakingFullControl && MultiplayerState.multiplayerBlocked)
            return false;

        gameObject.SetActive(true);
        isRegistered = true;

        if (isTakingFullControl)
            MultiplayerState.isFullControlOnMulti = true;

        return true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        if (isTakingFullControl)
            MultiplayerState.isFullControlOnMulti = false;

        Unregister();
    }

    protected void Unregister()
    {
        isRegistered = false;
    }
}

/// <summary>
/// Base of the kit's window views; a view may override whether its window takes full control.
/// </summary>
public class WindowView : MonoBehaviour
{
    public enum DoesOverrideWindowControlTakingControl
    {
        Default,
        TakesControl,
        DoesNotTakeControl
    }

    public DoesOverrideWindowControlTakingControl doesOverrideWindowControlTakingControl = DoesOverrideWindowControlTakingControl.Default;
}
}
