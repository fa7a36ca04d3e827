/*
 * Forwards UI pointer press and release on this object to two inspector-assigned UnityEvents,
 * skipping either one that is unassigned.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace WelbeVel.MoreGames
{
    public class OnPointerUpDown : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent PointerDownEvent;
        public UnityEvent PointerUpEvent;

        /// <summary>
        /// Unity calls these only when an EventSystem exists and this object receives raycasts.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (PointerDownEvent != null)
            {
                PointerDownEvent.Invoke();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (PointerUpEvent != null)
            {
                PointerUpEvent.Invoke();
            }
        }
    }
}
