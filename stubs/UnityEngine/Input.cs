// Stands in for the Unity engine: Time (simulated, advanced by the frame loop), Input (the mouse as the start
// drives it) and Screen (a fixed portrait size).
namespace UnityEngine
{
    /// <summary>
    /// SetMouse stamps presses and releases with the frame count that the Down and Up queries
    /// check.
    /// </summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unity smooths this over frames, but here it is just deltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void ResetClock()
        {
            time = deltaTime = unscaledDeltaTime = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }

    public static class Input
    {
        internal static bool held;
        internal static int downFrame = -1;
        internal static int upFrame = -1;
        private static Vector3 pointer;

        internal static void ResetState()
        {
            held = false;
            downFrame = upFrame = -1;
            pointer = Vector3.zero;
        }

        internal static void SetMouse(bool down, Vector3 screenPoint)
        {
            if (down && !held)
            {
                downFrame = Time.frameCount;
            }
            if (!down && held)
            {
                upFrame = Time.frameCount;
            }
            held = down;
            pointer = new Vector3(screenPoint.x, screenPoint.y, 0f);
        }

        public static Vector3 mousePosition { get { return pointer; } }

        /// <summary>
        /// Unity also answers for buttons 1 and 2, but here they always give false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && downFrame == Time.frameCount; }

        public static bool GetMouseButton(int button) { return button == 0 && held; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && upFrame == Time.frameCount; }
    }

    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }
}
