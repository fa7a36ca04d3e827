// Stand-in for Unity's pointer input module: sends one pointer's events to the handler components of the object under it (for the host and tests).
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandIn
{
    public static class UIInput
    {
        public static float dragThreshold = 10f;
        static PointerEventData data;
        static GameObject press, drag, hovered;
        static Vector2 pressPosition;
        static bool dragging, eligibleForClick;

        public static void Click(GameObject go)
        {
            Vector2 p = go.transform.position;
            Down(go, p);
            Up(go, p);
        }

        /// <summary>
        /// Unlike Unity's input module, a press here sends no initialize-potential-drag event to
        /// the drag handler.
        /// </summary>
        public static void Down(GameObject go, Vector2 pos)
        {
            data = new PointerEventData(null) { position = pos };
            pressPosition = pos;
            dragging = false;
            eligibleForClick = true;
            go = Hits(go, pos) ? go : null;
            press = Send<IPointerDownHandler>(go, h => h.OnPointerDown(data)) ?? Handler<IPointerClickHandler>(go);
            drag = Handler<IDragHandler>(go);
        }

        public static void Drag(GameObject go, Vector2 delta)
        {
            if (data == null) Down(go, go.transform.position);
            data.delta = delta;
            data.position += delta;
            if (drag == null) return;
            if (!dragging && (data.position - pressPosition).magnitude >= dragThreshold)
            {
                Execute<IBeginDragHandler>(drag, h => h.OnBeginDrag(data));
                dragging = true;
            }
            if (!dragging) return;
            if (press != drag)
            {
                Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data));
                eligibleForClick = false;
                press = null;
            }
            Execute<IDragHandler>(drag, h => h.OnDrag(data));
        }

        /// <summary>
        /// Release sends no drop event here; Unity's module sends IDropHandler to the object under
        /// the pointer when a drag ends.
        /// </summary>
        public static void Up(GameObject go, Vector2 pos)
        {
            if (data == null) return;
            data.delta = pos - data.position;
            data.position = pos;
            go = Hits(go, pos) ? go : null;
            Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data));
            if (press != null && eligibleForClick && press == Handler<IPointerClickHandler>(go))
                Execute<IPointerClickHandler>(press, h => h.OnPointerClick(data));
            if (dragging) Execute<IEndDragHandler>(drag, h => h.OnEndDrag(data));
            data = null;
            press = drag = null;
        }

        public static void Hover(GameObject go)
        {
            var e = new PointerEventData(null) { position = go ? (Vector2)go.transform.position : default };
            for (var t = hovered ? hovered.transform : null; t != null; t = t.parent)
                if (!IsUnder(go, t)) Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(e));
            for (var t = go ? go.transform : null; t != null; t = t.parent)
                if (!IsUnder(hovered, t)) Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(e));
            hovered = go;
        }

        static bool IsUnder(GameObject go, Transform ancestor)
        {
            for (var t = go ? go.transform : null; t != null; t = t.parent) if (t == ancestor) return true;
            return false;
        }

        /// <summary>
        /// Only raycast filters on the object itself are asked here; Unity's graphic raycast also
        /// asks the filters on its parents.
        /// </summary>
        static bool Hits(GameObject go, Vector2 pos)
        {
            foreach (var f in go.GetComponents<ICanvasRaycastFilter>())
                if (Live(f) && !f.IsRaycastLocationValid(pos, null)) return false;
            return true;
        }

        static bool Live(object c) => c is not Behaviour b || b.isActiveAndEnabled;

        static GameObject Handler<T>(GameObject go)
        {
            for (var t = go ? go.transform : null; t != null; t = t.parent)
                foreach (var c in t.gameObject.GetComponents<T>())
                    if (Live(c) && t.gameObject.activeInHierarchy) return t.gameObject;
            return null;
        }

        static GameObject Send<T>(GameObject go, Action<T> call)
        {
            var h = Handler<T>(go);
            Execute(h, call);
            return h;
        }

        static void Execute<T>(GameObject go, Action<T> call)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var c in go.GetComponents<T>()) if (Live(c)) call(c);
        }
    }
}
