// Stands in for the Unity engine: 2D physics as geometry only. Colliders are hit-tested at their transforms
// (Raycast), front to back by z; overlapping colliders where one is a trigger and at least one has
// a Rigidbody2D get OnTriggerEnter2D/Stay2D/Exit2D each frame. Rigidbody2D is a plain holder; nothing moves by itself. LayerMask.
using System.Collections.Generic;
using UnityEngine.Internal;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] names = new string[32];

        /// <summary>
        /// Layer names come from this fixed table, unlike Unity, where NameToLayer reads the layers
        /// set up in the project. A name that is not in the table gives -1 here, as it does in
        /// Unity.
        /// </summary>
        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "NoRender";
            names[10] = "10_CHPopup";
        }

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

        public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName); }

    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        /// <summary>World-space outline (null for a circle).</summary>
        internal abstract Vector2[] Outline();

        internal virtual bool Circle(out Vector2 center, out float radius)
        {
            center = Vector2.zero;
            radius = 0f;
            return false;
        }

        public bool OverlapPoint(Vector2 p)
        {
            Vector2 c;
            float r;
            if (Circle(out c, out r))
            {
                return (p - c).sqrMagnitude <= r * r;
            }
            return Physics2D.Inside(Outline(), p);
        }

        internal Vector2[] ToWorld(Vector2[] local)
        {
            Vector2[] w = new Vector2[local.Length];
            for (int i = 0; i < local.Length; i++)
            {
                w[i] = transform.TransformPoint(local[i] + offset);
            }
            return w;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2[] Outline() { return null; }

        internal override bool Circle(out Vector2 center, out float r)
        {
            Vector3 s = transform.lossyScale;
            center = transform.TransformPoint(offset);
            r = radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
            return true;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2[] Outline()
        {
            float x = size.x / 2f, y = size.y / 2f;
            return ToWorld(new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) });
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;

        private static List<Collider2D> Colliders(int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    found.Add(c);
                }
            }
            return found;
        }

        private static List<Collider2D> OrderByZ(List<Collider2D> list)
        {
            List<Collider2D> sorted = new List<Collider2D>(list);
            for (int i = 1; i < sorted.Count; i++)
            {
                Collider2D c = sorted[i];
                int j = i - 1;
                while (j >= 0 && sorted[j].transform.position.z > c.transform.position.z)
                {
                    sorted[j + 1] = sorted[j];
                    j--;
                }
                sorted[j + 1] = c;
            }
            return sorted;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : new RaycastHit2D();
        }

        /// <summary>Hits along the ray, nearest first (a zero direction tests the origin point only, front to back).
        /// The ray is sampled in small steps over at most 100 units.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            List<Collider2D> candidates = OrderByZ(Colliders(layerMask));
            float len = direction.magnitude;
            // Rays stop at 100 units even when a longer distance or infinity is asked for, unlike
            // Unity, which casts the full distance. For example, a collider 150 units along the
            // ray is never hit here.
            float max = len < 1e-6f ? 0f : System.Math.Min(distance, 100f);
            Vector2 dir = len < 1e-6f ? Vector2.zero : direction / len;
            for (float d = 0f; d <= max && candidates.Count > 0; d += 0.02f)
            {
                Vector2 p = origin + dir * d;
                foreach (Collider2D c in candidates.ToArray())
                {
                    if (c.OverlapPoint(p))
                    {
                        // point and distance come from the first 0.02 sample that falls inside the
                        // collider, so they can lie up to one step past the surface, unlike Unity,
                        // which reports the exact contact. For example, a box edge 1.01 from the
                        // origin is missed at the 1.00 sample and reported at about 1.02.
                        hits.Add(new RaycastHit2D { collider = c, point = p, distance = d });
                        candidates.Remove(c);
                    }
                }
            }
            return hits.ToArray();
        }

        internal static bool Inside(Vector2[] poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                if ((poly[i].y > p.y) != (poly[j].y > p.y)
                    && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        private static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude) : 0f;
            return (a + ab * t - p).magnitude;
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 ca, cb;
            float ra, rb;
            bool circleA = a.Circle(out ca, out ra), circleB = b.Circle(out cb, out rb);
            if (circleA && circleB)
            {
                return (ca - cb).magnitude < ra + rb;
            }
            if (circleA || circleB)
            {
                Vector2 c = circleA ? ca : cb;
                float r = circleA ? ra : rb;
                Vector2[] poly = circleA ? b.Outline() : a.Outline();
                if (Inside(poly, c))
                {
                    return true;
                }
                for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                {
                    if (SegmentDistance(c, poly[j], poly[i]) < r)
                    {
                        return true;
                    }
                }
                return false;
            }
            Vector2[] pa = a.Outline(), pb = b.Outline();
            foreach (Vector2 p in pa)
            {
                if (Inside(pb, p))
                {
                    return true;
                }
            }
            foreach (Vector2 p in pb)
            {
                if (Inside(pa, p))
                {
                    return true;
                }
            }
            return false;
        }

        private static long Key(Collider2D a, Collider2D b)
        {
            int x = System.Math.Min(a.GetInstanceID(), b.GetInstanceID()), y = System.Math.Max(a.GetInstanceID(), b.GetInstanceID());
            return ((long)x << 32) | (uint)y;
        }

        private static readonly Dictionary<long, KeyValuePair<Collider2D, Collider2D>> pairs = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();

        /// <summary>Called once a frame: trigger messages for pairs of overlapping colliders where one is a trigger,
        /// as Unity sends them only when at least one of the two has a Rigidbody2D (itself or a parent) and not the
        /// same one.</summary>
        internal static void SendTriggers(HashSet<long> touching)
        {
            List<Collider2D> all = Colliders(AllLayers);
            HashSet<long> now = new HashSet<long>();
            foreach (Collider2D t in all)
            {
                if (!t.isTrigger)
                {
                    continue;
                }
                foreach (Collider2D o in all)
                {
                    if (o == t || (o.isTrigger && o.GetInstanceID() < t.GetInstanceID()) || o.gameObject == t.gameObject
                        || t.attachedRigidbody == o.attachedRigidbody)
                    {
                        continue;
                    }
                    long k = Key(t, o);
                    if (!now.Contains(k) && Overlap(t, o))
                    {
                        now.Add(k);
                        pairs[k] = new KeyValuePair<Collider2D, Collider2D>(t, o);
                        string msg = touching.Contains(k) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                        Runtime.SendMessageTo(t.gameObject, msg, o);
                        Runtime.SendMessageTo(o.gameObject, msg, t);
                    }
                }
            }
            foreach (long k in touching)
            {
                if (!now.Contains(k))
                {
                    KeyValuePair<Collider2D, Collider2D> p = pairs[k];
                    pairs.Remove(k);
                    if (p.Key) Runtime.SendMessageTo(p.Key.gameObject, "OnTriggerExit2D", p.Value);
                    if (p.Value) Runtime.SendMessageTo(p.Value.gameObject, "OnTriggerExit2D", p.Key);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
