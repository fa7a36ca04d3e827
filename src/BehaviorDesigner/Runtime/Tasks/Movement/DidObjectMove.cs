/*
 * Succeeds while the target stays within WithinDistance of a reference point and has been judged
 * to be standing still, and fails otherwise. While the target is in range, a two-second coroutine
 * compares its squared drift from the reference point with MoveRadius squared. Beyond that radius
 * the target counts as moving, and the reference point moves to where it is now.
 */
using System.Collections;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskCategory("Movement")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/Movement/documentation.php?id=11")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}CanSeeObjectIcon.png")]

    public class DidObjectMove : Conditional
    {
        public SharedGameObject TargetObject;
        public SharedFloat MoveRadius = 5f;
        public SharedFloat WithinDistance = 45f;

        private Vector3 lastTargetLocation;
        private float radius;
        /// <summary>
        /// True while a coroutine is waiting, so only one runs at a time.
        /// </summary>
        private bool pauzeDistance;
        private bool isStandingStill;
        private float distance;
        private bool inRange;

        public override void OnStart()
        {
            base.OnStart();

            if (TargetObject != null)
            {
                 lastTargetLocation = TargetObject.Value.transform.position;
            }
            // Stored squared to compare with SqrMagnitude; the default 5 gives 25.
            radius = MoveRadius.Value * MoveRadius.Value;

        }

        // Returns success if the target is in range and stands still.
        public override TaskStatus OnUpdate() {
            // Squared distance from the reference point, not from this agent.
            distance = Vector3.SqrMagnitude(TargetObject.Value.transform.position - lastTargetLocation);
            if (distance < (WithinDistance.Value * WithinDistance.Value)) {
                inRange = true;

            } else {
                inRange = false;
            }

            if ( inRange && !pauzeDistance) {
                pauzeDistance = true;
                StartCoroutine(StaysOnPosition());
            }

            if(inRange && isStandingStill) {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }

        //if the target stands still for 2 seconds perform conditional, else regain start position
        private IEnumerator StaysOnPosition() {
            yield return new WaitForSeconds(2);
            pauzeDistance = false;

            // Uses the distance stored by the last OnUpdate; with MoveRadius 5, a drift of 4 units
            // gives 16, which is at most 25, so the target counts as standing still.
            if (distance > radius) {
                isStandingStill = false;
                if (TargetObject != null) {
                    lastTargetLocation = TargetObject.Value.transform.position;
                }
            } else {
                isStandingStill = true;
            }
        }
    }
}
