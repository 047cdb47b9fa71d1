// Stand-in for UnityEngine's render types (Unity is absent): renderers, materials, meshes, textures and lights keep their values; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        // Replaced on each write, so a copy made by Instantiate never shares changes with its source.
        Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material() { }
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            properties = source.properties;
        }
        void Set(string property, object value) { properties = new Dictionary<string, object>(properties) { [property] = value }; }

        T Get<T>(string property, T fallback) { return properties.TryGetValue(property, out object v) && v is T t ? t : fallback; }
        public bool HasProperty(string property) { return properties.ContainsKey(property); }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return Get("_MainTex_ST_offset", Vector2.zero); } set { Set("_MainTex_ST_offset", value); } }
        public Vector2 mainTextureScale { get { return Get("_MainTex_ST_scale", new Vector2(1f, 1f)); } set { Set("_MainTex_ST_scale", value); } }
        public Color GetColor(string property) { return Get(property, Color.white); }
        public void SetColor(string property, Color value) { Set(property, value); }
        public float GetFloat(string property) { return Get(property, 0f); }
        public void SetFloat(string property, float value) { Set(property, value); }
        public Texture GetTexture(string property) { return Get<Texture>(property, null); }
        public void SetTexture(string property, Texture value) { Set(property, value); }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool[] instanced = new bool[0];

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Only the enabled flag and the object's active state count here, unlike Unity, where
        /// isVisible is true only while some camera actually renders the object, which this stub
        /// never does.
        /// </summary>
        public bool isVisible { get { return enabled && go != null && go.activeInHierarchy; } }

        protected override void OnCloned() { shared = (Material[])shared.Clone(); instanced = new bool[shared.Length]; }

        public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { sharedMaterials = new[] { value }; } }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])(value ?? new Material[0]).Clone(); instanced = new bool[shared.Length]; } }

        /// <summary>The renderer's own copies of its materials: the first read copies each shared one, as Unity does.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++)
                    if (!instanced[i]) { shared[i] = Instance(shared[i]); instanced[i] = true; }
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; for (int i = 0; i < instanced.Length; i++) instanced[i] = true; }
        }
        public Material material
        {
            get
            {
                if (shared.Length == 0) { shared = new Material[1]; instanced = new bool[1]; }
                if (!instanced[0]) { shared[0] = Instance(shared[0]); instanced[0] = true; }
                return shared[0];
            }
            set { if (shared.Length == 0) { shared = new Material[1]; instanced = new bool[1]; } shared[0] = value; instanced[0] = true; }
        }
        static Material Instance(Material m) { return new Material(m) { name = (m != null ? m.name : "Default-Material") + " (Instance)" }; }

        /// <summary>The world box of the mesh on this object (its MeshFilter), else a point at the object.</summary>
        public virtual Bounds bounds
        {
            get
            {
                MeshFilter f = go != null ? go.GetComponent<MeshFilter>() : null;
                Mesh m = f != null ? f.sharedMesh : null;
                return m != null ? Collider.WorldBox(transform, m.bounds) : new Bounds(transform.position, Vector3.zero);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Vector2 s = sprite.bounds.size;
                return Collider.WorldBox(transform, new Bounds(sprite.bounds.center, new Vector3(s.x, s.y, 0f)));
            }
        }
    }

    public class Mesh : Object
    {
        Vector3[] vertices0 = new Vector3[0], normals0 = new Vector3[0];
        Vector2[] uv0 = new Vector2[0];
        int[] triangles0 = new int[0];

        internal Vector3[] VertexArray { get { return vertices0; } }
        internal int[] TriangleArray { get { return triangles0; } }
        internal Vector2[] UvArray { get { return uv0; } }

        public Bounds bounds { get; set; }
        public int vertexCount { get { return vertices0.Length; } }
        /// <summary>
        /// Always true in this stub, unlike Unity, where a mesh imported without Read/Write enabled
        /// reports false and its vertex data cannot be read from script.
        /// </summary>
        public bool isReadable { get { return true; } }
        /// <summary>Setting the vertices recomputes the bounds, as Unity does.</summary>
        public Vector3[] vertices { get { return (Vector3[])vertices0.Clone(); } set { vertices0 = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
        public Vector3[] normals { get { return (Vector3[])normals0.Clone(); } set { normals0 = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uv0.Clone(); } set { uv0 = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public int[] triangles { get { return (int[])triangles0.Clone(); } set { SetTriangles(value, 0); } }

        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetNormals(List<Vector3> inNormals) { normals = inNormals.ToArray(); }
        /// <summary>
        /// Only channel 0 is kept and any other channel is dropped without notice, unlike Unity,
        /// which stores the extra UV sets on the higher channels.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); }
        public void SetTriangles(List<int> inTriangles, int submesh) { SetTriangles(inTriangles.ToArray(), submesh); }
        /// <summary>
        /// The submesh argument is ignored and one index list is kept for the whole mesh, unlike
        /// Unity, which keeps a separate triangle list for each submesh.
        /// </summary>
        public void SetTriangles(int[] inTriangles, int submesh)
        {
            int[] t = inTriangles ?? new int[0];
            if (t.Any(i => i < 0 || i >= vertices0.Length)) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
            triangles0 = (int[])t.Clone();
        }
        public void GetVertices(List<Vector3> list) { list.Clear(); list.AddRange(vertices0); }
        public void Clear() { vertices0 = new Vector3[0]; normals0 = new Vector3[0]; uv0 = new Vector2[0]; triangles0 = new int[0]; bounds = new Bounds(); }
        public void MarkDynamic() { }

        public void RecalculateBounds()
        {
            if (vertices0.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices0[0], Vector3.zero);
            foreach (Vector3 v in vertices0) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>Each vertex normal is the mean of the faces around it (Unity's clockwise front faces).</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[vertices0.Length];
            for (int i = 0; i + 2 < triangles0.Length; i += 3)
            {
                int a = triangles0[i], b = triangles0[i + 1], c = triangles0[i + 2];
                Vector3 face = Vector3.Cross(vertices0[b] - vertices0[a], vertices0[c] - vertices0[a]).normalized;
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals0 = n;
        }

        internal Mesh Copy()
        {
            var m = (Mesh)MemberwiseClone();
            m.destroyed = false;
            return m;
        }
    }

    public class MeshFilter : Component
    {
        bool own;
        public Mesh sharedMesh { get; set; }
        /// <summary>The filter's own mesh: the first read copies a shared one, as Unity does.</summary>
        public Mesh mesh
        {
            get
            {
                if (sharedMesh != null && !own) { Mesh copy = sharedMesh.Copy(); copy.name = sharedMesh.name + " Instance"; sharedMesh = copy; own = true; }
                return sharedMesh;
            }
            set { sharedMesh = value; own = true; }
        }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    /// <summary>A texture is a plain buffer of colours, row 0 at the bottom as in Unity.</summary>
    public class Texture : Object
    {
        internal Color[] pixels = new Color[0];
        internal int w, h;
        public virtual int width { get { return w; } set { Resize(value, h); } }
        public virtual int height { get { return h; } set { Resize(w, value); } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }

        internal void Resize(int width, int height)
        {
            var p = new Color[Math.Max(0, width) * Math.Max(0, height)];
            for (int y = 0; y < Math.Min(h, height); y++)
                for (int x = 0; x < Math.Min(w, width); x++) p[y * width + x] = pixels[y * w + x];
            pixels = p; w = Math.Max(0, width); h = Math.Max(0, height);
        }
        internal Color Sample(float u, float v)
        {
            if (w == 0 || h == 0) return Color.clear;
            return pixels[Mathf.Clamp((int)(v * h), 0, h - 1) * w + Mathf.Clamp((int)(u * w), 0, w - 1)];
        }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored and no mip levels exist in this stub, unlike Unity, which allocates
        /// a mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped in this stub, unlike Unity, which clamps or
        /// repeats them according to wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) { return w == 0 || h == 0 ? Color.clear : pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)]; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = Stored(color); }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length) { Debug.LogError("SetPixels: the array must hold width * height colours"); return; }
            for (int i = 0; i < colors.Length; i++) pixels[i] = Stored(colors[i]);
        }
        /// <summary>
        /// Both Apply overloads do nothing here because reads use the pixel array directly, unlike
        /// Unity, where Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; Resize(width, height); return true; }

        Color Stored(Color c) { return format == TextureFormat.RGB24 ? new Color(c.r, c.g, c.b, 1f) : c; }

        /// <summary>Copies the rectangle of RenderTexture.active (or of the screen, which is black) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y;
                    Color c = rt != null && sx >= 0 && sy >= 0 && sx < rt.w && sy < rt.h ? rt.pixels[sy * rt.w + sx] : Color.black;
                    SetPixel(destX + x, destY + y, c);
                }
        }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { ReadPixels(source, destX, destY); }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        static RenderTexture() { EngineLoop.OnReset += () => active = null; }
        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.depth = depth;
            Resize(width, height);
        }
        /// <summary>
        /// In this stub the buffer exists from construction, Create and IsCreated always return
        /// true and Release does nothing, unlike Unity, where IsCreated is false until the texture
        /// is created and Release frees its memory.
        /// </summary>
        public bool Create() { return true; }
        public void Release() { }
        public bool IsCreated() { return true; }
    }

    public static class Graphics
    {
        /// <summary>Copies source into dest, scaled by nearest sample.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            RenderTexture target = dest ?? RenderTexture.active;
            if (source == null || target == null) return;
            for (int y = 0; y < target.h; y++)
                for (int x = 0; x < target.w; x++)
                    target.pixels[y * target.w + x] = source.Sample((x + 0.5f) / target.w, (y + 0.5f) / target.h);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                return new Bounds(new Vector3(size.x * 0.5f - pivot.x / pixelsPerUnit, size.y * 0.5f - pivot.y / pixelsPerUnit, 0f), size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
    }
}
