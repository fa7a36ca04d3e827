// Stand-in for UnityEngine.UI's controls: Selectable, Button, Slider, Toggle, ScrollRect, and CanvasScaler (which sets the canvas scale).
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        internal bool Usable => interactable && isActiveAndEnabled;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
        /// <summary>
        /// This stub ignores which button was pressed, whereas Unity's Button clicks only on the
        /// left button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { if (Usable) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        bool m_IsOn;
        public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();
        public bool isOn { get => m_IsOn; set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
        public void OnPointerClick(PointerEventData eventData) { if (Usable) isOn = !isOn; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Slider : Selectable, IDragHandler
    {
        float m_Value;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();
        public float value { get => m_Value; set => Set(value, true); }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            if (v == m_Value) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!Usable) return;
            var rt = (RectTransform)transform;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, null, out var local);
            // Only the x position counts in this stub, whatever the slider's direction.
            Set(Mathf.Lerp(minValue, maxValue, Mathf.InverseLerp(rt.rect.xMin, rt.rect.xMax, local.x)), true);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        Vector2 m_Normalized;
        public RectTransform content { get; set; }

        public Vector2 normalizedPosition
        {
            get => m_Normalized;
            set
            {
                m_Normalized = value;
                var hidden = content.rect.size - ((RectTransform)transform).rect.size;
                var p = content.anchoredPosition;
                if (hidden.x > 0) p.x = -value.x * hidden.x;
                if (hidden.y > 0) p.y = (1f - value.y) * hidden.y;
                content.anchoredPosition = p;
            }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);

        void Update()
        {
            // This stub scales the transform by screen width over reference width, whereas Unity's
            // default mode keeps a constant pixel size and sets the canvas scale factor.
            float s = Screen.width / referenceResolution.x;
            transform.localScale = new Vector3(s, s, s);
        }
    }
}
