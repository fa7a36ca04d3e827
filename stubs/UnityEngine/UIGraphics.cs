// Stand-in for UnityEngine.UI's graphics: Graphic, Image, Text, RawImage and the mesh types VertexHelper and UIVertex.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector2 uv0;
    }

    public class VertexHelper
    {
        internal readonly List<UIVertex> vertices = new List<UIVertex>();
        internal readonly List<int> indices = new List<int>();
        public void Clear() { vertices.Clear(); indices.Clear(); }
        public void AddVert(UIVertex v) => vertices.Add(v);
        public void AddTriangle(int a, int b, int c) => indices.AddRange(new[] { a, b, c });
    }

    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        internal bool dirty = true;
        internal VertexHelper mesh;
        public Color color { get => m_Color; set { if (m_Color != value) { m_Color = value; dirty = true; } } }
        /// <summary>
        /// This stub gives null when unset, whereas Unity gives the default material instead.
        /// </summary>
        public Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            var r = rectTransform.rect;
            // This stub adds only the four corner vertices, with no triangles or colour, whereas
            // Unity's default also adds two triangles and the graphic's colour.
            foreach (var p in new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax), new Vector2(r.xMax, r.yMin) })
                vh.AddVert(new UIVertex { position = p, normal = Vector3.back });
        }

        internal void Rebuild()
        {
            mesh = new VertexHelper();
            OnPopulateMesh(mesh);
            dirty = false;
        }
    }

    public class Image : Graphic
    {
        Sprite m_Sprite;
        float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set { m_Sprite = value; dirty = true; } }
        public float fillAmount { get => m_FillAmount; set { m_FillAmount = Mathf.Clamp01(value); dirty = true; } }
    }

    public class RawImage : Graphic
    {
        Texture m_Texture;
        public Texture texture { get => m_Texture; set { m_Texture = value; dirty = true; } }
    }

    public class Text : Graphic
    {
        string m_Text = "";
        public string text { get => m_Text; set { m_Text = value ?? ""; dirty = true; } }
    }
}
