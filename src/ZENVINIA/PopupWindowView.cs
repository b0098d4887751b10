using UnityEngine;

namespace ZENVINIA {
/// <summary>
/// The shared popup: a message and one or two buttons. A message key with no text of its own is
/// shown as it is.
/// </summary>
public class PopupWindowView : WindowView
{
    public TextMesh message;
    public GameObject negativeButton;

    public void Show(string messageKey, PopupMode mode)
    {
        message.text = messageKey;
        negativeButton.SetActive(mode == PopupMode.PositiveAndNegative);
    }

    public void RefreshMessageText(string text)
    {
        message.text = text;
    }
}
}
