/*
 * Shows a message popup with one or two buttons and runs the stored callback of the button
 * pressed. A null negative callback gives a positive-only popup. AskForConfirmation passes Hide as
 * the negative callback, so declining just closes the popup.
 */
using UnityEngine;
using System;

namespace ZENVINIA {
public class PopupWindowControl : WindowControl
{
    private PopupWindowView popupWindowView;

    private System.Action positiveCallback;
    private System.Action negativeCallback;

    public void AskForConfirmation(string messageKey, Action ActionToConfirm)
    {
        Show(messageKey, ActionToConfirm, Hide);
    }

    /// <summary>
    /// Shows the popup for the key, then replaces its text with the given message.
    /// </summary>
    public void Show(string key, string message, System.Action positiveCallback)
    {
        Show(key, positiveCallback, null);
        popupWindowView.RefreshMessageText(message);
    }

    public void Show(string messageKey, System.Action positiveCallback, System.Action negativeCallback = null, string positiveButtonKey = null, string negativeButtonKey = null)
    {
        Init();
        if (!Show())
            return;

        // Callbacks are stored only after a successful show, so a refused show keeps the previous
        // pair.
        this.positiveCallback = positiveCallback;
        this.negativeCallback = negativeCallback;

        popupWindowView.Show(messageKey, negativeCallback == null ? PopupMode.PositiveOnly : PopupMode.PositiveAndNegative);
    }

    private void Init()
    {
        if (isInitialized)
            return;

        base.Init();

        popupWindowView = gameObject.GetComponent<PopupWindowView>();

        isInitialized = true;
    }

    public void PositiveButton()
    {
        // The popup hides before the callback runs, so the callback finds it already closed.
        Hide();
        if (positiveCallback != null)
            positiveCallback();
    }

    public void NegativeButton()
    {
        Hide();
        if (negativeCallback != null)
            negativeCallback();
    }
}
}
