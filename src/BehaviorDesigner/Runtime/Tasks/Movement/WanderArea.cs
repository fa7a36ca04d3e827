/*
 * Keeps a NavMesh agent wandering without end: on arrival it picks a random reachable point along
 * a jittered forward direction, optionally after a random pause. A new point is also chosen when
 * the agent has moved less than 5 units during a RepathAfterStandingStill window. Points are
 * measured from the current position, or from the position at task start when
 * stayInRangeOfStartPosition is set. TrySetTarget is shared by the arrival path and the stuck
 * check, and the task always returns Running.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskDescription("Wander using the Unity NavMesh.")]
    [TaskCategory("Movement")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/Movement/documentation.php?id=9")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}WanderIcon.png")]
    public class WanderArea : NavMeshMovement
    {
        [Tooltip("Minimum distance ahead of the current position to look ahead for a destination")]
        public SharedFloat minWanderDistance = 20;
        [Tooltip("Maximum distance ahead of the current position to look ahead for a destination")]
        public SharedFloat maxWanderDistance = 20;
        [Tooltip("The amount that the agent rotates direction")]
        public SharedFloat wanderRate = 2;
        [Tooltip("The minimum length of time that the agent should pause at each destination")]
        public SharedFloat minPauseDuration = 0;
        [Tooltip("The maximum length of time that the agent should pause at each destination (zero to disable)")]
        public SharedFloat maxPauseDuration = 0;
        [Tooltip("The maximum number of retries per tick (set higher if using a slow tick time)")]
        public SharedInt targetRetries = 1;
        [Tooltip("Minimum distance ahead of the current position to look ahead for a destination")]
        public SharedBool stayInRangeOfStartPosition;
        public SharedFloat RepathAfterStandingStill = 3;

        private float pauseTime;
        /// <summary>
        /// A value of -1 means a pause is not being timed. The field starts at 0, so on the first
        /// arrival the pause is not sampled, and with pauseTime 0 a new target is tried at once.
        /// </summary>
        private float destinationReachTime;
        private Vector3 startposition;
        Vector3 lastPosition;
        float timeOnPosition;

        // The agent has begun the task.
        public override void OnStart()
        {
            startposition = transform.position;
            lastPosition = startposition;
            // Holds the time of the next stuck check, not a duration.
            timeOnPosition = Time.time +RepathAfterStandingStill.Value;
        }

        // Return success once an arrival has been made. Return running if the agent is still traveling to the destination.
        public override TaskStatus OnUpdate()
        {
            CheckIfObjectIsStuck();


            if (HasArrived()) {
                if (maxPauseDuration.Value > 0) {
                    if (destinationReachTime == -1) {
                        destinationReachTime = Time.time;
                        // Float Random.Range includes both ends; min 1 and max 3 give a pause of 1
                        // to 3 seconds.
                        pauseTime = Random.Range(minPauseDuration.Value, maxPauseDuration.Value);
                    }

                    // wait for duration.
                    if (destinationReachTime + pauseTime <= Time.time && TrySetTarget()) {
                        destinationReachTime = -1;
                    }
                } else {
                    // With pauses disabled, a failed attempt is simply retried on the next tick.
                    TrySetTarget();
                }
            }

            return TaskStatus.Running;
        }

        // Tries to set the destination
        private bool TrySetTarget()
        {
            // Starts from the current facing; random offsets accumulate across retries, so each
            // retry drifts further from forward.
            var wanderVector = transform.forward;
            var hasTarget = false;
            var count = targetRetries.Value;
            var pos = transform.position;
            while (!hasTarget && count > 0)
            {
                // The offset can be up to wanderRate units against a forward of length 1, so a
                // rate of 2 can turn the heading almost anywhere, vertical components included.
                wanderVector += Random.insideUnitSphere * wanderRate.Value;

                // The distance along the normalized direction is random between the two bounds;
                // with both at 20 the point is always exactly 20 units from the chosen origin.
                pos = stayInRangeOfStartPosition.Value ? startposition + (wanderVector.normalized * Random.Range(minWanderDistance.Value, maxWanderDistance.Value)) : transform.position + (wanderVector.normalized * Random.Range(minWanderDistance.Value, maxWanderDistance.Value));

                // If every retry fails, no destination is set and false is returned; with
                // targetRetries of 0 or less, the loop never runs.
                hasTarget = SamplePosition(pos);

                count--;
            }

            if (hasTarget)
            {
                SetDestination(pos);
            }
            return hasTarget;
        }


        private void CheckIfObjectIsStuck() {
            if (Time.time > timeOnPosition) {
                // Moving less than 5 units (25 when squared) counts as stuck. This forces a new
                // point even during an arrival pause.
                if (Vector3.SqrMagnitude(transform.position - lastPosition) < 5 * 5)
                {
                    TrySetTarget();
                }

                // The window restarts on every check, whether or not the agent was stuck.
                timeOnPosition = Time.time + RepathAfterStandingStill.Value;
                lastPosition = transform.position;
            }
        }

        public override void OnReset()
        {
            minWanderDistance = 20;
            maxWanderDistance = 20;
            wanderRate = 2;

            minPauseDuration = 0;
            maxPauseDuration = 0;

            targetRetries = 1;
        }
    }
}
