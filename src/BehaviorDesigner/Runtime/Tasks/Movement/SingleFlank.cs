/*
 * Sends the NavMesh agent to a point 50 units to its right, measured from where it stood when the
 * task started. That same fixed destination is re-sent on every tick, and the task never finishes.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskCategory("Action")]
    [TaskDescription("Flanks the target from the left and right, without other agents")]
    [TaskIcon("Assets/Behavior Designer Tactical/Editor/Icons/{SkinColor}FlankIcon.png")]
    public class SingleFlank : NavMeshMovement
    {
        public SharedGameObject Target;
        [Tooltip("Optionally set an extra distance that the agents should first move towards. This will prevent the agents from crossing in front of the enemies")]
        public SharedFloat approachDistance = 2;

        [Tooltip("Optionally set this value to reduce the speed by this factor when in range and flanking")]
        public SharedFloat speedReduction = 1;

        private float attackStartTime; //-1 in OnStart
        private System.Collections.Generic.List<Vector3> destinationOffset = new System.Collections.Generic.List<Vector3>();
        private bool inPosition;
        private float startAngle;

        private Vector3 destination;

        public override void OnStart()
        {
            attackStartTime = -1; 
            // The point is computed once from the pose at start. Example: an agent at (0,0,0)
            // facing +Z is sent to (50,0,0), and later turning does not move the point.
            destination = transform.position + transform.right * 50;
            SetDestination(destination);
        }

        public override TaskStatus OnUpdate()
        {
            // The destination never changes here, and Running is returned even after the agent
            // arrives.
            SetDestination(destination);
            return TaskStatus.Running;
        }

        public override void OnReset()
        {
            base.OnReset();

            // Only approachDistance is restored to its default; speedReduction keeps its current
            // value.
            approachDistance = 2;
        }
    }
}
