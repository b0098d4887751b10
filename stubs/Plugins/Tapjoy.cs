// Stands in for the Tapjoy SDK's Unity runtime: there is no Android device, so installing the
// binding only records it and asks the game's runtime callbacks for the user id, as the SDK does
// at start-up; the outcome is written to the log (stderr).
using UnityEngine;

namespace TapjoyUnity
{
    public abstract class TapjoyRuntimeCallbacks : MonoBehaviour
    {
        public abstract string GetFyberUserId();
    }
}

namespace TapjoyUnity.Internal
{
    public static class ApiBindingAndroid
    {
        public static bool IsInstalled { get; private set; }

        public static void Install()
        {
            if (IsInstalled)
            {
                return;
            }
            IsInstalled = true;
            TapjoyRuntimeCallbacks callbacks = Object.FindObjectOfType<TapjoyRuntimeCallbacks>();
            string userId = callbacks != null ? callbacks.GetFyberUserId() : null;
            System.Console.Error.WriteLine("[Tapjoy] binding installed, user id: " + (userId == null ? "(no callbacks)" : "\"" + userId + "\""));
        }
    }
}
