/*
 * Drives a NavMesh agent around a target in steps. An angle between 0 and 1 is turned into a point
 * on a circle of CircleRadius around the target, and the agent is sent there. Each step the angle
 * moves by 0.1, and the direction of travel flips after a random number of steps. OnUpdate picks a
 * new point whenever hasMoved is cleared: on arrival within 5 units (KeepCircling), when the Reset
 * coroutine fires after Interval seconds (CircleOnInterval), or after the target has moved more
 * than 5 units. With NewPositionOnDamage, a drop in the root object's Health also sends the agent
 * to the next point at once. The task always returns Running.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskDescription("Follows the specified target using the Unity NavMesh.")]
    [TaskCategory("Movement")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/Movement/documentation.php?id=23")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}FollowIcon.png")]
    public class CircleAttack : NavMeshMovement
    {
        [Tooltip("The GameObject that the agent is following")]
        public SharedGameObject target;
        [Tooltip("the size of the circle that the ai will follow")]
        public SharedFloat CircleRadius = 30f;
        [Tooltip("the ai always keep circling")]
        public SharedBool KeepCircling;
        [Tooltip("the ai moves to the next point on interval")]
        public SharedBool CircleOnInterval;
        /// <summary>
        /// Seconds each Reset coroutine waits before clearing hasMoved when CircleOnInterval is
        /// set.
        /// </summary>
        public SharedFloat Interval = 5f;
        [Tooltip("the ai moves somewhere on the circle after taking damage")]
        public SharedBool NewPositionOnDamage;

        private Vector3 firingPosition;
        /// <summary>
        /// Point on the circle the agent was last sent to; arrival is measured against it.
        /// </summary>
        private Vector3 lastCirclePosition;
        /// <summary>
        /// False means the next OnUpdate computes a circle point and sets it as the destination.
        /// </summary>
        private bool hasMoved;
        /// <summary>
        /// True until the first angle is derived from the agent's position; OnStart and OnEnd set
        /// it back.
        /// </summary>
        private bool startAngle = true;
        /// <summary>
        /// Fraction of a full turn around the target, so 0.5 means 180 degrees.
        /// </summary>
        private float angle;
        /// <summary>
        /// 0 makes SetAngle increase the angle, 1 makes it decrease it.
        /// </summary>
        private int moveToSide;
        /// <summary>
        /// Steps taken since the last change of direction; the direction flips when this equals
        /// changeSideOn.
        /// </summary>
        private int timesAnglesChanged;
        private int changeSideOn;
        private Vector3 lastTargetPosition;
        private Health objectHealth;
        /// <summary>
        /// Last health value seen, so a lower reading can be recognised as damage.
        /// </summary>
        private float lastHealth;
        // Move towards the target.
        public override void OnStart()
        {
            base.OnStart();
            hasMoved = false;

            // With neither mode chosen, the task falls back to KeepCircling and writes that into
            // the shared variable.
            if (!KeepCircling.Value && !CircleOnInterval.Value) {
                KeepCircling.Value = true;
                Debug.Log("Behavoir CircleAttack: no circling method has been chosen, now set to KeepCircling");
            }
            // Random.Range with ints excludes the upper bound, so this is 0 or 1, and the next
            // line starts the angle at 0 or 1, which give the same point.
            moveToSide = Random.Range(0, 2);
            angle = moveToSide;
            // The first direction change comes after 3 to 14 steps.
            changeSideOn = Random.Range(3, 15);
            lastTargetPosition = target.Value.transform.position;
            startAngle = true;

            // Health is looked up on the root of the hierarchy; it may be absent, and OnUpdate
            // then retries every frame.
            objectHealth = gameObject.transform.root.GetComponent<Health>();

            if(objectHealth != null) {
                lastHealth = objectHealth.CurrentHealth;
            }
        }

        // Move towards the target.
        public override TaskStatus OnUpdate()
        {
            if(objectHealth == null) {
                objectHealth = gameObject.transform.root.GetComponent<Health>();
                if (objectHealth != null) {
                    lastHealth = objectHealth.CurrentHealth;
                }
            }
            IsTargetMoving();

            if (NewPositionOnDamage.Value) {
                CheckObjectHealth();
            }
                

            
            if (!hasMoved) {
                if (startAngle) {
                    SetStartAngle();
                } else {
                    SetAngle();
                }
                lastCirclePosition = RandomCircle(target.Value.transform.position, CircleRadius.Value, angle);
                SetDestination(lastCirclePosition);
                hasMoved = true;

                if (CircleOnInterval.Value) {
                    // One coroutine is started per move, and it clears hasMoved after Interval
                    // seconds.
                    StartCoroutine(Reset(Interval.Value));
                }
            }
            
            // 25 is 5 squared, so arrival means within 5 units; an offset of (3,0,4) gives
            // 9+16=25, which is not below 25, so the agent is not yet counted as arrived.
            if(Vector3.SqrMagnitude(transform.position - lastCirclePosition) < 25) {
                if (KeepCircling.Value) {
                    SetAngle();
                    hasMoved = false;
                } else {
                    // Without KeepCircling the agent waits at its point until the interval, a
                    // target move or damage picks a new one.
                    Stop();
                }
            }
            return TaskStatus.Running;
        }

        //resets the movement to a new position after certain time
        private IEnumerator Reset(float time) {
            yield return new WaitForSeconds(time);
            if (startAngle) {
                SetStartAngle();
            } else {
                SetAngle();
            }
            hasMoved = false;
        }

        //sets the angle so the object will move to the next position
        private void SetAngle() {
            //check if we needs to switch sides
            if(timesAnglesChanged == changeSideOn) {
                //change sides
                if(moveToSide == 0) {
                    moveToSide = 1;
                } else {
                    moveToSide = 0;
                }
                timesAnglesChanged = 0;
                // Draws a new random threshold of 3 to 14 steps before the next flip.
                changeSideOn = Random.Range(3, 15);
            }
            //move to left or right
            if(moveToSide == 0) {
                // A step of 0.1 is 36 degrees, so ten steps go once around the target.
                angle += 0.1f;
                if(angle == 1.1f) {
                    angle = 0;
                }
            } else {
                angle -= 0.1f;
                // Going the other way, the angle wraps to 1 at or below 0; for example 0.1 - 0.1 =
                // 0 becomes 1, which is the same point.
                if(angle <= 0) {
                    angle = 1;
                }
            }
            // Every step is counted, including the one taken by SetStartAngle.
            timesAnglesChanged++;
        }

        //sets the angle so we will get an angle based on the current position
        private void SetStartAngle() {
            // Both vectors are positions measured from the world origin; the cross product with up
            // gives a horizontal normal to the target's position vector.
            Vector3 normal = Vector3.Cross(Vector3.up,target.Value.transform.position );
            angle = Vector3.Angle(transform.position, target.Value.transform.position);
            float sign = Mathf.Sign(Vector3.Dot(transform.position, normal)) * angle;
            // The signed angle in degrees is clamped to 0..1; for example 40 degrees on the
            // positive side gives 1, and any negative value gives 0.
            angle = Mathf.Clamp(sign , 0, 1);
            timesAnglesChanged++;
            startAngle = false;
        }

        //sets a new position based on the angle
        private Vector3 RandomCircle(Vector3 center, float radius, float angle) {
            // The fraction becomes degrees. With sine on x and cosine on z, 0 lands radius units
            // along +z from the center and 0.25 lands along +x; y is kept from the center.
            float ang = angle * 360;
            Vector3 pos = new Vector3(
            center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad),
            center.y,
            center.z + radius * Mathf.Cos(ang * Mathf.Deg2Rad)
            );
            return pos;
        }
        // Reset the public variables.
        public override void OnReset()
        {
            base.OnReset();
            target = null;
        }

        //check if the target is moving when checked the time before, moves to next spot when moving
        private void IsTargetMoving() {
            // lastTargetPosition only updates when this fires, so slow drift builds up until it
            // passes 5 units.
            if (Vector3.SqrMagnitude(target.Value.transform.position - lastTargetPosition) > 25) {
                if (CircleOnInterval.Value) {
                    StartCoroutine(Reset(Interval.Value));
                    // hasMoved stays true so OnUpdate picks no point before the coroutine clears
                    // it.
                    hasMoved = true;
                } else {
                    SetAngle();
                    hasMoved = false;
                }
                lastTargetPosition = target.Value.transform.position;
            }
        }

        //checks the health, moves to next circle spot when health is lower
        private void CheckObjectHealth() {
            if (objectHealth != null) {
                // Only a drop counts. A rise is not recorded, so after healing the agent reacts
                // only once health falls below the last damaged value.
                if(lastHealth > objectHealth.CurrentHealth) {
                    lastHealth = objectHealth.CurrentHealth;
                    SetAngle();
                    lastCirclePosition = RandomCircle(target.Value.transform.position, CircleRadius.Value, angle);
                    // The destination is set directly without clearing hasMoved, and the usual
                    // arrival check carries on from this point.
                    SetDestination(lastCirclePosition);
                }
            }
        }

        public override void OnEnd() {
            base.OnEnd();
            // The next run will derive its first angle from the agent's position again.
            startAngle = true;
        }
    }
}
