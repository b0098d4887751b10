using UnityEngine;

namespace IxlaVel.Gaming.Engine
{
    /// <summary>
    /// Touch state of the current frame, touches and mouse alike.
    /// </summary>
    public class IxlaVelInput : MonoBehaviour
    {
        public bool IsTouchUp
        {
            get { return Input.GetMouseButtonUp(0); }
        }
    }
}
