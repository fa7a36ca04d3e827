// Stand-in for UnityEngine's UI-related core types: Canvas, CanvasGroup, CanvasRenderer, RectTransformUtility and ICanvasRaycastFilter.
using UnityEngine.UI;

namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
            foreach (var g in FindObjectsOfType<Graphic>()) if (g.dirty && g.isActiveAndEnabled) g.Rebuild();
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public sealed class CanvasRenderer : Component
    {
        internal Material material;
        internal Texture texture;
        public void SetMaterial(Material material, Texture texture) { this.material = material; this.texture = texture; }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // This stub ignores cam and always returns true, whereas Unity projects through the
            // camera and can return false.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}
