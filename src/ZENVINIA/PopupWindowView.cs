using UnityEngine;
using GarviZoTranslator;

namespace ZENVINIA {
/// <summary>
/// The shared popup: a message and one or two buttons. A message key missing from the string
/// table is shown as it is.
/// </summary>
public class PopupWindowView : WindowView
{
    public TextMesh message;
    public GameObject negativeButton;

    public void Show(string messageKey, PopupMode mode)
    {
        message.text = Translator.GetString(messageKey);
        negativeButton.SetActive(mode == PopupMode.PositiveAndNegative);
    }

    public void RefreshMessageText(string text)
    {
        message.text = text;
    }
}
}
