// Stands in for the Unity engine: Camera, an orthographic mapping between the fixed Screen and world points
// (camera rotation is not applied). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 1f);
        public int cullingMask = -1;
        public float depth;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                {
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> found = new List<Camera>();
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled)
                    {
                        found.Add(c);
                    }
                }
                return found.ToArray();
            }
        }

        private float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float u = UnitsPerPixel;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * u, c.y + (p.y - Screen.height / 2f) * u, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            float u = UnitsPerPixel;
            return new Vector3((w.x - c.x) / u + Screen.width / 2f, (w.y - c.y) / u + Screen.height / 2f, w.z - c.z);
        }

        private bool Sees(Vector3 w)
        {
            Vector3 s = WorldToScreenPoint(w);
            return s.x >= 0f && s.x <= Screen.width && s.y >= 0f && s.y <= Screen.height;
        }

        /// <summary>The camera that shows an object: the deepest enabled one whose cullingMask has its layer and whose
        /// view holds it (else the deepest with the layer, else Camera.main).</summary>
        internal static Camera For(GameObject go)
        {
            Camera best = null, any = null;
            Vector3 p = go.transform.position;
            foreach (Camera c in allCameras)
            {
                if ((c.cullingMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                if (any == null || c.depth > any.depth)
                {
                    any = c;
                }
                if (c.Sees(p) && (best == null || c.depth > best.depth))
                {
                    best = c;
                }
            }
            return best ?? any ?? main;
        }

        /// <summary>Whether an object lies inside the view of the camera that shows it (true when no camera does).</summary>
        internal static bool InView(GameObject go)
        {
            Camera cam = For(go);
            return cam == null || cam.Sees(go.transform.position);
        }

        /// <summary>Where an object lies on the screen, through the camera that shows it.</summary>
        public static Vector3 ScreenPointOf(GameObject go)
        {
            Camera cam = For(go);
            Vector3 s = cam != null ? cam.WorldToScreenPoint(go.transform.position) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            return new Vector3(s.x, s.y, 0f);
        }
    }
}
