// Stand-in for UnityEngine's renderers (Renderer, SpriteRenderer, LineRenderer) and TextMesh: keep what callers set; draw nothing.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;

        public bool enabled = true;
        public int sortingOrder;
        public int sortingLayerID;
        public string sortingLayerName = "Default";

        // The renderer's own material; one is made on first use when none was set.
        public Material material
        {
            get => m_Material ?? (m_Material = new Material(Shader.Find("Sprites/Default")));
            set => m_Material = value;
        }

        public Bounds bounds => GetBounds();

        /// <summary>
        /// This stub gives a zero-size box at the transform's position, which LineRenderer and
        /// ParticleSystemRenderer also use. In Unity, their bounds enclose the line's points or the
        /// particles.
        /// </summary>
        internal virtual Bounds GetBounds() => new Bounds(transform.position, Vector3.zero);
    }

    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public SpriteDrawMode drawMode;
        public Vector2 size = Vector2.one;   // the drawn size in Sliced and Tiled modes

        // World box of the sprite's rectangle (pixels / pixelsPerUnit, or size when sliced or tiled) around its pivot, through the transform.
        internal override Bounds GetBounds()
        {
            if (sprite == null)
                return base.GetBounds();
            Rect r = sprite.rect;
            float ppu = sprite.pixelsPerUnit;
            Vector2 extent = drawMode == SpriteDrawMode.Simple ? new Vector2(r.width / ppu, r.height / ppu) : size;
            float px = r.width > 0f ? sprite.pivot.x / r.width : 0.5f, py = r.height > 0f ? sprite.pivot.y / r.height : 0.5f;
            float x0 = -px * extent.x, y0 = -py * extent.y;
            float x1 = x0 + extent.x, y1 = y0 + extent.y;
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = -min;
            foreach (var c in new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y0), new Vector3(x1, y1) })
            {
                Vector3 p = transform.TransformPoint(c);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        Gradient m_Gradient = new Gradient();

        public float startWidth = 1f;
        public float endWidth = 1f;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, Math.Max(0, value));
        }

        // Copies in and out, as Unity's property does.
        public Gradient colorGradient
        {
            get => Copy(m_Gradient);
            set => m_Gradient = Copy(value);
        }

        public void SetPositions(Vector3[] positions) =>
            Array.Copy(positions, this.positions, Math.Min(positions.Length, this.positions.Length));

        public Vector3 GetPosition(int index) => positions[index];

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, this.positions.Length);
            Array.Copy(this.positions, positions, n);
            return n;
        }

        static Gradient Copy(Gradient g)
        {
            var c = new Gradient();
            c.SetKeys(g.colorKeys, g.alphaKeys);
            return c;
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }
}
