// Stand-in for Unity's rendering components and assets: they hold values and draw nothing.
// Their settings are serialized fields, so that Object.Instantiate copies them as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        [SerializeField] private Vector3 m_BoundsOffset, m_BoundsSize;

        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public int sortingOrder { get; set; }

        /// <summary>World-space bounds: they follow transform.position; a set keeps the offset from it and the size (zero size until set).</summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position + m_BoundsOffset, m_BoundsSize); }
            set { m_BoundsOffset = value.center - transform.position; m_BoundsSize = value.size; }
        }

        /// <summary>As in Unity, reading gives this renderer's own copy of the shared material, made on first read.</summary>
        public Material material
        {
            get
            {
                if (m_Material == null || m_Material.m_Owner != this)
                {
                    m_Material = m_Material == null ? new Material((Shader)null) : new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    m_Material.m_Owner = this;
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
        [field: SerializeField] public bool flipX { get; set; }
        [field: SerializeField] public bool flipY { get; set; }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];

        public void SetVertexCount(int count) { System.Array.Resize(ref m_Positions, Mathf.Max(count, 0)); }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Length; i++) m_Positions[i] = positions[i];
        }
    }

    public class TrailRenderer : Renderer
    {
        [field: SerializeField] public float time { get; set; } = 5f;
        /// <summary>
        /// This stub keeps no trail points, so there is nothing to remove; Unity's Clear removes
        /// every point of the trail.
        /// </summary>
        public void Clear() { }
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class Sprite : Object { }

    public class Texture : Object { }

    public sealed class Mesh : Object { }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();
        private Shader() { }

        /// <summary>Every name is found: the same Shader object, named so, comes back for the same name.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Unity's Shader.Find gives null for a name it has no shader for, but here an unknown
            // name makes a new Shader and caches it.
            if (!s_Found.TryGetValue(name, out Shader shader)) s_Found[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        internal Renderer m_Owner;
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        [field: SerializeField] public Color color { get; set; } = Color.white;
        [field: SerializeField] public Shader shader { get; set; }
        [field: SerializeField] public Texture mainTexture { get; set; }
        [field: SerializeField] public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public Material() : this((Shader)null) { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; color = source.color;
            mainTexture = source.mainTexture; mainTextureScale = source.mainTextureScale;
            foreach (var pair in source.m_Floats) m_Floats[pair.Key] = pair.Value;
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { return m_Floats.TryGetValue(name, out float value) ? value : 0f; }
    }
}
