/*
 * A serializable UnityEvent carrying PointerEventData, so click handlers can be set in the
 * Inspector.
 */
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace WelbeVel.UI
{
    [Serializable]
    public class ClickEvent : UnityEvent<PointerEventData> { }
}
