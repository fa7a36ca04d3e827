using UnityEngine;
using System.Collections.Generic;


namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskDescription("Follows the specified target using the Unity NavMesh.")]
    [TaskCategory("Movement")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/Movement/documentation.php?id=23")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}FollowIcon.png")]
    public class ConvoyDefence : NavMeshMovement
    {
        [Tooltip("The GameObject that the agent is following")]
        public SharedGameObject target;
        [Tooltip("Start moving towards the target if the target is further than the specified distance")]
        public SharedFloat moveDistance = 2f;

        public SharedFloat stopDistance;

        public SharedGameObject ConvoyToBeDefended;
        public SharedGameObjectList DefencivePositions;
        public SharedGameObjectList Agents;

        private Vector3 lastTargetPosition;
        private bool hasMoved;
        public GameObject assingedPosition;
        public int agentIndex;
        public bool moveToStartPosition;
        public bool frontTank;

        // Start move towards the target.
        public override void OnStart()
        {
            base.OnStart();
            // Each axis is offset by moveDistance + 1, so the first update always sets a
            // destination. Example: moveDistance 2 gives (3,3,3), a length of about 5.2.
            lastTargetPosition = target.Value.transform.position + (Vector3.one * (moveDistance.Value + 1));
            hasMoved = false;
        }

        // Keep following the assigned defence position; the task keeps running.
        public override TaskStatus OnUpdate()
        {

            // The positions are pulled from the "DefencivePositions" variable of a BehaviorTree
            // under the convoy while the own list is empty. The list object itself is shared, not
            // copied.
            if (DefencivePositions.Value.Count == 0 && ConvoyToBeDefended.Value != null) {
                SharedGameObjectList DefencivePositionsWithConvoy = (SharedGameObjectList)ConvoyToBeDefended.Value.GetComponentInChildren<BehaviorTree>().GetVariable("DefencivePositions");
                DefencivePositions.Value = DefencivePositionsWithConvoy.Value;
                SetDefencePositions();
            }

            #region moving to position
            //check if agent has reached the starting position when starting
            if (moveToStartPosition && !frontTank) {
                // Being within 5 units (25 squared) counts as having reached the guard spot.
                if(Vector3.SqrMagnitude(transform.position - assingedPosition.transform.position) < 25f ) {
                    Stop();
                    hasMoved = true;
                    moveToStartPosition = false;
                }
            }

            //if agent has been defined as front tank dont let him walk to position1
            if (frontTank) {
                // The front tank chases the target every frame instead of walking to a guard spot.
                SetDestination(target.Value.transform.position);
            }
            #endregion

            if ((object)target != null && target.Value != null) {
                // Move towards the target if the target is more than the moveDistance.
                var targetPosition = target.Value.transform.position;
                if ((targetPosition - lastTargetPosition).magnitude >= moveDistance.Value) {
                    SetDestination(targetPosition);
                    lastTargetPosition = targetPosition;
                    hasMoved = true;
                }else if (hasMoved) // Stop if we have moved and the distance is less than the stop distance.
                {
                    if ((targetPosition - transform.position).magnitude < stopDistance.Value)
                    {
                        Stop();
                        hasMoved = false;
                        lastTargetPosition = targetPosition;
                    }
                }
            }
            else if (Application.isEditor)
            {
                Debug.LogError("Target is null");
            }

            return TaskStatus.Running;
        }

        //create the defence positions, match own position with the agent to get the right defence position
        private void SetDefencePositions() {
            
            List<GameObject> agentList = new List<GameObject>();

            //get index for assigned defence Position
            agentList = Agents.Value;
            // The index is where this root object sits in Agents. The last match wins. If there is
            // no match, the earlier value (default 0) is kept.
            for (int i = 0; i < Agents.Value.Count; i++) {
                if(agentList[i] == transform.root.gameObject) {
                    agentIndex = i;
                }
            }

            //get assigned defence position based on exising data
            if (agentIndex < DefencivePositions.Value.Count) {
                assingedPosition = DefencivePositions.Value[agentIndex].gameObject;
                // From here the follow logic tracks the guard spot.
                target = assingedPosition;
                moveToStartPosition = true;
            }
        }
        // Reset to the initial values.
        public override void OnReset()
        {
            base.OnReset();
            target = null;
            moveDistance = 2f;
        }
        // Report that this agent is gone.
        public override void OnEnd()
        {
            base.OnEnd();
            // Any end of this task reports the agent through EventManager.AgentKilled.
            EventManager.AgentKilled(transform);
        }
    }
}
