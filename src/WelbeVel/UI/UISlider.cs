/*
 * Slider that adds begin, drag and end-drag events and reports value changes only when a drag
 * ends. Set always passes false for sendCallback, so assigning value never raises onValueChanged.
 * OnEndDrag instead rounds value to a whole number and invokes onValueChanged once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace WelbeVel.UI
{
    public class UISlider : UnityEngine.UI.Slider
        ,IBeginDragHandler
        , IEndDragHandler
    {
        public ClickEvent onBeginDrag;
        public ClickEvent onDrag;
        public ClickEvent onEndDrag;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // Drag events fire only while the slider is interactable; the rounding and change
            // notification at drag end happen regardless.
            if (onBeginDrag != null && interactable)
            {
                onBeginDrag.Invoke(eventData);
            }
        }

        public override void OnDrag(PointerEventData eventData)
        {
            base.OnDrag(eventData);

            if (onDrag != null && interactable)
            {
                onDrag.Invoke(eventData);
            }

        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (onEndDrag != null && interactable)
            {
                onEndDrag.Invoke(eventData);
            }

            // Example: 2.6 becomes 3, and the assignment itself raises nothing because of the Set
            // override.
            value = Mathf.RoundToInt(value);

            if (onValueChanged != null)
            {
                onValueChanged.Invoke(value);
            }
        }

        protected override void Set(float input, bool sendCallback)
        {
            base.Set(input, false);
        }           //doesnt send any callback
    }
}
