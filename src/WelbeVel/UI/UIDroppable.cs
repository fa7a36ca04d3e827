/*
 * Turns a UI element into a drop zone that notices draggable elements overlapping it and can
 * animate one into itself. Awake sets up a trigger BoxCollider2D sized to Target's RectTransform
 * and makes the required Rigidbody2D kinematic, so 2D trigger callbacks fire without physics
 * moving the element. The pointer overrides are empty and skip the UIButton base, so pointer input
 * on the zone does nothing. The trigger callbacks keep curDragable up to date, and MoveToPosition
 * runs as a coroutine on any transform passed to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace WelbeVel.UI
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(Collider2D))]
    public class UIDroppable : UIButton
    {
        private BoxCollider2D myColl;
        private bool colliderStay;

        public UIDraggable curDragable;

        protected override void Awake()
        {
            base.Awake();

            if (myColl == null)
            {
                myColl = GetComponent<BoxCollider2D>();
            }

            if (myColl == null)
            {
                myColl = gameObject.AddComponent<BoxCollider2D>();
            }

            var rectTransform = Target as RectTransform;
            myColl.size = rectTransform.sizeDelta;
            // A trigger reports overlaps without pushing the draggable away.
            myColl.isTrigger = true;

            Rigidbody2D rgB = GetComponent<Rigidbody2D>();

            if (rgB == null)
            {
                // Without a body, an error is logged and the rigidbody settings below are skipped.
                Debug.LogError("No rigidbody2D found on : " + gameObject.name);
                return;
            }

            rgB.isKinematic = true;
            rgB.collisionDetectionMode = CollisionDetectionMode2D.Discrete;
            rgB.constraints = RigidbodyConstraints2D.None;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
        }


        public void OnTriggerEnter2D(Collider2D col)
        {
            // Holds the UIDraggable on the entering collider's object, or null if that object has
            // none; a later entry replaces it.
            curDragable = col.GetComponent<UIDraggable>();
        }

        public void OnTriggerExit2D(Collider2D col)
        {
            // Any exit clears it, even an exit by a different collider from the one stored.
            curDragable = null;
        }

        public IEnumerator MoveToPosition(Transform moveTarget)
        {
            Vector2 lastPosition = transform.position;
            Vector2 startPosition = moveTarget.transform.position;

            float startTime = Time.time;
            // Distance from where moveTarget starts to this transform.
            float journeyLength = Vector2.Distance(startPosition, lastPosition);

            while ((Vector2)moveTarget.transform.position != lastPosition )
            {
                float distCovered = (Time.time - startTime);
                // Progress is scaled seconds divided by distance, so the target moves at one world
                // unit per second: a 3-unit distance takes 3 seconds, and nothing moves while
                // timeScale is 0. Lerp clamps at 1, so the last step lands exactly on lastPosition
                // and ends the loop. Positions come from 2D vectors, so z becomes 0.
                float fractionOfJourney = distCovered / journeyLength;

                moveTarget.transform.position = Vector3.Lerp(startPosition,lastPosition, fractionOfJourney);
                yield return new WaitForEndOfFrame();
            }
            Debug.Log("transition complete");

            // Reparents the moved object under this zone and makes it the last sibling, which
            // draws it after its siblings in a UI hierarchy.
            moveTarget.transform.parent = transform;
            moveTarget.SetAsLastSibling();
        }

        private int Order()
        {
            return 1;
        }
    }
}
