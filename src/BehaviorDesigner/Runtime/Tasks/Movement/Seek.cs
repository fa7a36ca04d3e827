/*
 * Drives a NavMesh agent toward a live GameObject, or toward a fixed point when no object is
 * given. It sends the destination again on every tick so that a moving target is followed. It
 * succeeds once the base movement class reports arrival.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskDescription("Seek the target specified using the Unity NavMesh.")]
    [TaskCategory("Movement")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/Movement/documentation.php?id=3")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}SeekIcon.png")]
    public class Seek : NavMeshMovement
    {
        [Tooltip("The GameObject that the agent is seeking")]
        public SharedGameObject target;
        [Tooltip("If target is null then use the target position")]
        public SharedVector3 targetPosition;

        public override void OnStart()
        {
            base.OnStart();
            // The destination is issued at start so the agent is already moving before the first
            // update runs.
            SetDestination(Target());
        }

        // Seek the destination. Return success once the agent has reached the destination.
        // Return running if the agent hasn't reached the destination yet
        public override TaskStatus OnUpdate()
        {
            // Arrival is checked before the destination is sent again, so the tick that arrives
            // ends the task without setting a new path.
            if (HasArrived()) {
                return TaskStatus.Success;
            }

            SetDestination(Target());

            return TaskStatus.Running;
        }

        // Seek the target position
        private Vector3 Target()
        {
            // A non-null target always takes priority over targetPosition, and its current
            // position is read fresh on each call.
            if (target.Value != null) {
                return target.Value.transform.position;
            }
            return targetPosition.Value;
        }

        public override void OnReset()
        {
            base.OnReset();

            target = null;
            targetPosition = Vector3.zero;
        }
    }
}
