/*
 * Makes a UI element follow the pointer while it is held down. Awake prepares the moved transform,
 * _parent (Target by default), with a BoxCollider2D sized to Target's RectTransform, and falls
 * back to Camera.main when no camera is set. OnPointerDown records the screen offset between the
 * pointer and Target and starts a coroutine. That coroutine repositions _parent each frame until
 * OnPointerUp clears pointerDown. Pointer events reach the UIButton base only while Interactable
 * is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace WelbeVel.UI
{
    public class UIDraggable : UIButton
    {
        private UIDroppable AssignedTo;
        public float _speed = 1000;
        private BoxCollider2D myColl;
        private Vector3 offset;

        private bool pointerDown;

        public Transform _parent;
        public Camera UICamera;

        protected override void Awake()
        {
            base.Awake();

            if (_parent == null)
            {
                _parent = Target;
            }

            if (myColl == null)
            {
                // Reuses an existing BoxCollider2D on _parent and adds one only when none is
                // there.
                myColl = _parent.gameObject.GetComponent<BoxCollider2D>();
            }

            if (myColl == null)
            {
                myColl = _parent.gameObject.AddComponent<BoxCollider2D>();
            }

            var rectTransform = Target as RectTransform;
            // sizeDelta matches the rect's size only when its anchors coincide; the collider takes
            // whatever sizeDelta holds.
            myColl.size = rectTransform.sizeDelta;

            if (UICamera == null)
            {
                UICamera = Camera.main;
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (Interactable)
            {
                base.OnPointerClick(eventData);
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (Interactable)
            {
                if (Target != null)
                {
                    // Example: Target at screen point (100, 200, depth 10) and the pointer at
                    // (110, 195) give an offset of (10, -5, -10). Storing z as minus the depth
                    // means pointer minus offset restores depth 10, so ScreenToWorldPoint keeps
                    // the element at its original distance from the camera.
                    var insPoint = UICamera.WorldToScreenPoint(Target.transform.position);
                    offset.x = eventData.position.x - insPoint.x;
                    offset.y = eventData.position.y - insPoint.y;
                    offset.z = 0 - insPoint.z;
                }

                base.OnPointerDown(eventData);
                pointerDown = true;
                // Each press starts its own coroutine, and each one ends once pointerDown is
                // false.
                StartCoroutine(SetDraggedPosition(eventData));
            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (Interactable)
            {
                base.OnPointerEnter(eventData);
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (Interactable)
            {
                base.OnPointerExit(eventData);
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (Interactable)
            {
                base.OnPointerUp(eventData);
            }

            // Cleared even when Interactable was turned off during the drag, so the coroutine ends.
            pointerDown = false;
        }

        private IEnumerator SetDraggedPosition(PointerEventData eventData)
        {
            while (pointerDown)
            {
                if (_parent != null)
                {
                    // Reads the position from the event data passed at press time, on every frame.
                    // With the pointer later at (300, 400), the example offset places the element
                    // at screen point (290, 405, 10).
                    _parent.position = UICamera.ScreenToWorldPoint((Vector3)eventData.position - offset);
                }

                yield return new WaitForEndOfFrame();
            }

            yield return null;
        }
    }
}
