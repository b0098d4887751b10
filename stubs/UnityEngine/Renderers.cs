// Stand-in for the Unity engine: Renderer, MeshRenderer, SpriteRenderer, LineRenderer, TrailRenderer and TextMesh.
// Nothing is drawn: they keep what is set (sprite, colour, text, material, order) so the start's `show` can read it.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material sharedMat;
        private Material instanceMat;
        private int instanceOwner;

        public bool enabled { get; set; } = true;
        public int sortingOrder;

        /// <summary>This renderer's own copy of its material, made on first use (a clone gets its own copy).</summary>
        public Material material
        {
            get
            {
                if (instanceMat == null || instanceOwner != RuntimeHelpers.GetHashCode(this))
                {
                    instanceMat = sharedMat != null ? new Material(sharedMat) : new Material();
                    instanceOwner = RuntimeHelpers.GetHashCode(this);
                    sharedMat = instanceMat;
                }
                return instanceMat;
            }
            set
            {
                sharedMat = value;
                instanceMat = value;
                instanceOwner = RuntimeHelpers.GetHashCode(this);
            }
        }

        /// <summary>World bounds; without a mesh only the position is known.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetVertexCount(int count) { positionCount = count; }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }

        public override Bounds bounds
        {
            get
            {
                if (positions.Length == 0)
                {
                    return base.bounds;
                }
                Bounds b = new Bounds(positions[0], Vector3.zero);
                foreach (Vector3 p in positions)
                {
                    b.Encapsulate(p);
                }
                return b;
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>Drops the trail drawn so far (there is none headless).</summary>
        public void Clear()
        {
        }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public float characterSize = 1f;
    }
}
