using System;
using UnityEngine;

/// <summary>
/// The touch state for screens that scroll: raises OnTouchBegan / OnTouchMoved (screen-pixel
/// delta of the frame) / OnTouchEnded from the pointer (touches mirror the mouse), with whether
/// the touch began on a button (beganButton). inputsEnabled is the gate for touches: popups turn
/// it off while they show, and their own buttons still act.
/// </summary>
public class InputHandler : SingletonAuto<InputHandler>
{
    public static bool inputsEnabled = true;
    public static AbstractButtonScript beganButton;

    private static event Action<bool> touchBegan;
    private static event Action<Vector3> touchMoved;
    private static event Action<bool> touchEnded;

    public static event Action<bool> OnTouchBegan
    {
        add { touchBegan += value; Ensure(); }
        remove { touchBegan -= value; }
    }

    public static event Action<Vector3> OnTouchMoved
    {
        add { touchMoved += value; Ensure(); }
        remove { touchMoved -= value; }
    }

    public static event Action<bool> OnTouchEnded
    {
        add { touchEnded += value; Ensure(); }
        remove { touchEnded -= value; }
    }

    private bool isTouching;
    private Vector3 lastPosition;

    /// <summary>
    /// The first subscriber brings the handler's object into being, so touches are watched.
    /// </summary>
    private static void Ensure()
    {
        InputHandler handler = Me;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && inputsEnabled)
        {
            isTouching = true;
            lastPosition = Input.mousePosition;
            if (touchBegan != null)
            {
                touchBegan(beganButton != null);
            }
        }
        else if (isTouching && Input.GetMouseButton(0))
        {
            Vector3 delta = Input.mousePosition - lastPosition;
            lastPosition = Input.mousePosition;
            if (delta != Vector3.zero && inputsEnabled && touchMoved != null)
            {
                touchMoved(delta);
            }
        }
        if (isTouching && Input.GetMouseButtonUp(0))
        {
            isTouching = false;
            if (touchEnded != null)
            {
                touchEnded(beganButton != null);
            }
        }
    }

    void LateUpdate()
    {
        if (!Input.GetMouseButton(0))
        {
            beganButton = null;
        }
    }
}
