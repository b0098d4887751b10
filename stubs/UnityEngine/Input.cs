// Stands in for the Unity engine: Time (simulated, advanced by the frame loop), Input (the mouse as the start
// drives it; touches mirror the mouse) and Screen (a fixed portrait size).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelStart; } }
        public static float fixedDeltaTime { get; set; } = Internal.Runtime.FrameStep;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        private static float levelStart;

        internal static void ResetClock()
        {
            time = deltaTime = unscaledDeltaTime = unscaledTime = levelStart = 0f;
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

        internal static void LevelLoaded() { levelStart = time; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static bool held;
        internal static int downFrame = -1;
        internal static int upFrame = -1;
        private static Vector3 pointer;
        private static Vector3 lastPointer;

        internal static void ResetState()
        {
            held = false;
            downFrame = upFrame = -1;
            pointer = lastPointer = Vector3.zero;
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
            lastPointer = downFrame == Time.frameCount ? screenPoint : pointer;
            pointer = new Vector3(screenPoint.x, screenPoint.y, 0f);
        }

        public static Vector3 mousePosition { get { return pointer; } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && downFrame == Time.frameCount; }

        public static bool GetMouseButton(int button) { return button == 0 && held; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && upFrame == Time.frameCount; }

        public static bool touchSupported { get { return true; } }

        public static int touchCount { get { return held || upFrame == Time.frameCount ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0)
            {
                throw new System.ArgumentOutOfRangeException(nameof(index), "Index out of bounds.");
            }
            TouchPhase phase = downFrame == Time.frameCount ? TouchPhase.Began
                : upFrame == Time.frameCount ? TouchPhase.Ended
                : pointer == lastPointer ? TouchPhase.Stationary : TouchPhase.Moved;
            return new Touch
            {
                fingerId = 0, position = pointer, deltaPosition = (Vector2)(pointer - lastPointer),
                deltaTime = Time.deltaTime, tapCount = 1, phase = phase
            };
        }

        public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }
    }

    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }
}
