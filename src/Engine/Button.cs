using System;
using System.Collections.Generic;
using UnityEngine;
using IxlaVel.Gaming.Engine.Notifications;

/// <summary>
/// One notification a button posts when clicked, with the ButtonEventArgs it carries.
/// </summary>
[Serializable]
public class ButtonClickEvent
{
    public string NotificationName;
    public ButtonEventArgs EventData = new ButtonEventArgs();
}

/// <summary>
/// The game's button: a click posts each ClickEvent's name through NotificationCentre with its
/// EventData (Sender this button, Container its GameObject). A disabled button is dimmed and
/// does nothing; a selected one shows its selected sprite.
/// </summary>
public class Button : AbstractButtonScript
{
    public List<ButtonClickEvent> ClickEvent = new List<ButtonClickEvent>();
    public Sprite NormalSprite;
    public Sprite SelectedSprite;

    private bool isDisabled;

    protected override bool CanAct()
    {
        return !isDisabled && base.CanAct();
    }

    public override void ButtonDown()
    {
    }

    public override void ButtonUp()
    {
        if (!isClickable)
        {
            return;
        }
        foreach (ButtonClickEvent clickEvent in ClickEvent.ToArray())
        {
            clickEvent.EventData.Sender = this;
            clickEvent.EventData.Container = gameObject;
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, clickEvent.NotificationName, clickEvent.EventData));
        }
    }

    public void SetDisable(bool disable)
    {
        isDisabled = disable;
        float alpha = disable ? 0.5f : 1f;
        foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>(true))
        {
            Color c = sr.color;
            c.a = alpha;
            sr.color = c;
        }
        foreach (TextMesh tm in GetComponentsInChildren<TextMesh>(true))
        {
            Color c = tm.color;
            c.a = alpha;
            tm.color = c;
        }
    }

    public void SetSelcted(bool selected)
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        Sprite sprite = selected ? SelectedSprite : NormalSprite;
        if (sr != null && sprite != null)
        {
            sr.sprite = sprite;
        }
    }
}
