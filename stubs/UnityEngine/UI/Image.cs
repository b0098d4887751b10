// Stand-in for the Unity engine's UI (UnityEngine.UI.Image) and the CanvasRenderer alpha it fades. Nothing is drawn.
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        private float fromAlpha = 1f;
        private float toAlpha = 1f;
        private float fadeStart;
        private float fadeDuration;
        private bool fadeRealtime;

        private float Now { get { return fadeRealtime ? Time.realtimeSinceStartup : Time.time; } }

        /// <summary>The alpha now, part way through a fade started by CrossFadeAlpha.</summary>
        public float GetAlpha()
        {
            if (fadeDuration <= 0f)
            {
                return toAlpha;
            }
            // The alpha is worked out from the clock on each call rather than advanced frame by
            // frame, and CrossFadeAlpha leaves Image.color unchanged, as in Unity.
            return Mathf.Lerp(fromAlpha, toAlpha, (Now - fadeStart) / fadeDuration);
        }

        internal void FadeTo(float alpha, float duration, bool ignoreTimeScale)
        {
            fromAlpha = GetAlpha();
            toAlpha = alpha;
            fadeRealtime = ignoreTimeScale;
            fadeStart = Now;
            fadeDuration = duration;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer cr = GetComponent<CanvasRenderer>();
                return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasRenderer.FadeTo(alpha, duration, ignoreTimeScale);
        }
    }
}
