// Stand-in for UnityEngine's render assets: Shader, Material, Texture, Texture2D, Sprite and Mesh, keeping the values set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Assets only hold the values set on them: nothing is drawn or uploaded, and the texture
    /// format, mip chain and sprite pivot arguments are ignored.
    /// </summary>
    public class Shader : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _floats = new Dictionary<string, float>(source._floats);
            _colors = new Dictionary<string, Color>(source._colors);
            _vectors = new Dictionary<string, Vector4>(source._vectors);
            _textures = new Dictionary<string, Texture>(source._textures);
            _offsets = new Dictionary<string, Vector2>(source._offsets);
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }

        public void SetFloat(string property, float value) => _floats[property] = value;
        public float GetFloat(string property) => _floats.TryGetValue(property, out var v) ? v : 0f;
        public void SetColor(string property, Color value) => _colors[property] = value;
        public Color GetColor(string property) => _colors.TryGetValue(property, out var v) ? v : default;
        public void SetVector(string property, Vector4 value) => _vectors[property] = value;
        public Vector4 GetVector(string property) => _vectors.TryGetValue(property, out var v) ? v : default;
        public void SetTexture(string property, Texture value) => _textures[property] = value;
        public Texture GetTexture(string property) => _textures.TryGetValue(property, out var v) ? v : null;
        public void SetTextureOffset(string property, Vector2 value) => _offsets[property] = value;
        public Vector2 GetTextureOffset(string property) => _offsets.TryGetValue(property, out var v) ? v : default;
    }

    public enum TextureFormat { RGB24 = 3 }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color32(Color c) =>
            new Color32((byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f), (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f),
                (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f), (byte)Mathf.RoundToInt(Mathf.Clamp01(c.a) * 255f));
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // A new texture is opaque white, so pixel tests (alpha masks) on placeholder art pass.
    public class Texture2D : Texture
    {
        Color[] _pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { Resize(width, height); }

        public bool Resize(int w, int h)
        {
            width = w;
            height = h;
            _pixels = new Color[w * h];
            Array.Fill(_pixels, Color.white);
            return true;
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped here, also for GetPixelBilinear, whereas
        /// Unity clamps or repeats them by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => _pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public Color32[] GetPixels32() => Array.ConvertAll(_pixels, c => (Color32)c);

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
    }

    // The array properties hand out and take copies, as Unity's do.
    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        int[] _triangles = new int[0];

        public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set { _vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public Vector3[] normals { get => (Vector3[])_normals.Clone(); set => _normals = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])_uv.Clone(); set => _uv = (Vector2[])value.Clone(); }
        /// <summary>
        /// Unity rejects triangle indices past the vertex count, and normals or uv arrays whose
        /// length differs from that of vertices; these setters store any array.
        /// </summary>
        public int[] triangles { get => (int[])_triangles.Clone(); set => _triangles = (int[])value.Clone(); }
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (var v in _vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// Unity's mesh getter hands out a copy owned by this filter; this one returns the stored
        /// Mesh itself.
        /// </summary>
        public Mesh mesh { get; set; }
    }

    public class GUITexture : Behaviour { }
}
