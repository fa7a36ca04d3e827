/*
 * Moves a convoy agent to its target on the NavMesh, optionally through a list of route waypoints,
 * and holds it back until its defenders are in place. OnAwake creates three empty guard-position
 * objects around the convoy, parented to its root, in DefendPositions. When IsAlone is false,
 * OnUpdate checks the global Agents list against those positions until each position has its agent
 * close by. Only then does the follow logic run: it sets a new destination once the target has
 * moved at least moveDistance since the last one, and stops within stopDistance of it. The task
 * always returns Running.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskDescription("Follows the specified target using the Unity NavMesh.")]
    [TaskCategory("Movement")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/Movement/documentation.php?id=23")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}FollowIcon.png")]
    public class ConvoyDestination : NavMeshMovement
    {
        [Tooltip("The GameObject that the agent is following")]
        public SharedGameObject target;
        [Tooltip("Start moving towards the target if the target is further than the specified distance")]
        public SharedFloat moveDistance = 2f;
        [Tooltip("if the convoy is being defended use this to make a more accurate path")]
        public SharedBool useRouteToTarget = false;
        public SharedGameObjectList RouteToTarget;

        public SharedFloat stopDistance;
        public SharedGameObjectList DefendPositions;
        /// <summary>
        /// When true, OnStart marks the defence ready at once and no waiting happens.
        /// </summary>
        public SharedBool IsAlone = true;
        /// <summary>
        /// Distance in units from the convoy to the guard positions.
        /// </summary>
        public SharedFloat DefencePositionsDistance = 10f;

        private Vector3 lastTargetPosition;
        private bool hasMoved;
        /// <summary>
        /// Once true it gates the follow logic; nothing here sets it back to false.
        /// </summary>
        public bool defenceReady;
        private int agentsReady;
        /// <summary>
        /// Keeps the guard positions from being created twice.
        /// </summary>
        private bool ArePositionsSet;
        private List<GameObject> agentsCopy = new List<GameObject>();
        private GameObject currentRouteTarget;
        /// <summary>
        /// Index in RouteToTarget of the waypoint currently being driven to.
        /// </summary>
        private int currentRouteIndex;

        public override void OnAwake() {
            base.OnAwake();
            // Positions are built from the convoy's position at awake time and parented to its
            // root.
            SetDefencePositions();
        }

        // Start move towards the target.
        public override void OnStart()
        {
            base.OnStart();
            // Offsetting each axis by moveDistance+1 makes the first update set a destination;
            // with moveDistance 2 the offset is (3,3,3), about 5.2 units, which is at least 2.
            lastTargetPosition = target.Value.transform.position + (Vector3.one * (moveDistance.Value + 1));
            hasMoved = false;

            if (useRouteToTarget.Value) {
                // While following a route, _StopOnTaskEnd is turned off.
                _StopOnTaskEnd.Value = false;
            }

            if (IsAlone.Value) {
                defenceReady = true;
            }
        }

        // Move towards the target once the defence is ready; the task keeps running.
        public override TaskStatus OnUpdate()
        {
            if (!IsAlone.Value && !defenceReady) {
                WaitForDefence();
            }

            if (useRouteToTarget.Value) {
                // Runs before the follow block, so the target has already been switched to the
                // current waypoint this frame.
                FollowRoute();
            }

            if (defenceReady) {
                if ((object)target != null && target.Value != null) {
                    // Move towards the target if the target is more than the moveDistance.
                    var targetPosition = target.Value.transform.position;
                    if ((targetPosition - lastTargetPosition).magnitude >= moveDistance.Value)
                    {
                        SetDestination(targetPosition);
                        lastTargetPosition = targetPosition;
                        hasMoved = true;
                    }
                    else if (hasMoved) // Stop if we have moved and the distance is less than the stop distance.
                    {
                        // stopDistance is measured from the agent itself, while moveDistance is
                        // measured from the last destination.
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
            }

            return TaskStatus.Running;
        }

        //set positions around the convoy for the ai to guard, in this veriant 3 positions around the convoy
        private void SetDefencePositions() {
            if (!ArePositionsSet) {
                // One template is instantiated three times and then destroyed. With distance 10
                // and the convoy at the origin, the positions are (2,0,10), (2,0,-10) and
                // (-10,0,0).
                GameObject emptyObject = new GameObject();

                DefendPositions.Value.Add(Object.Instantiate(emptyObject, new Vector3(transform.position.x + 2f, transform.position.y, transform.position.z + DefencePositionsDistance.Value), Quaternion.identity, transform.root));
                DefendPositions.Value.Add(Object.Instantiate(emptyObject, new Vector3(transform.position.x + 2f, transform.position.y, transform.position.z - DefencePositionsDistance.Value), Quaternion.identity, transform.root));
                DefendPositions.Value.Add(Object.Instantiate(emptyObject, new Vector3(transform.position.x - DefencePositionsDistance.Value, transform.position.y, transform.position.z), Quaternion.identity, transform.root));
                Object.Destroy(emptyObject);

                ArePositionsSet = true;
            }
        }

        //wait for the agents to reach their defence position
        private void WaitForDefence() {

            // Agents are read from the global variables on every call, and agent i is matched with
            // guard position i.
            SharedGameObjectList Agents = (SharedGameObjectList)GlobalVariables.Instance.GetVariable("Agents");

            agentsCopy = Agents.Value;
            if (agentsCopy.Count <= 0) {
                return;
            }

            agentsReady = 0;
            for (int i = 0; i < DefendPositions.Value.Count; i++) {
                // With fewer agents than positions the loop ends early, so agentsReady falls short
                // and the defence stays not ready.
                if(agentsCopy.Count <= i) {
                    break;
                }

                // 50 is a squared distance, about 7.07 units.
                if(Vector3.SqrMagnitude(Agents.Value[i].transform.position - DefendPositions.Value[i].transform.position) < 50f) {
                    agentsReady++;
                }
            }

            if(agentsReady == DefendPositions.Value.Count) {
                defenceReady = true;
            }
        }

        //let the convoy follow a route instead of a direct path
        private void FollowRoute() {

            // A waypoint counts as reached within about 7.07 units (50 squared), and the index
            // then moves on to the next one.
            if (currentRouteIndex < RouteToTarget.Value.Count && Vector3.SqrMagnitude(transform.position - RouteToTarget.Value[currentRouteIndex].transform.position) < 50f) {
                if (currentRouteIndex == RouteToTarget.Value.Count) {
                    Stop();
                    return;
                } else {
                    currentRouteIndex++;
                }
            }

            if (currentRouteIndex < RouteToTarget.Value.Count && defenceReady) {
                // The shared target is swapped for the waypoint, so the follow block in OnUpdate
                // aims at it too.
                target = RouteToTarget.Value[currentRouteIndex];
                SetDestination(target.Value.transform.position);
            } else {
                // The agent is stopped every frame once it is past the last waypoint or while the
                // defence is not ready.
                Stop();
            }
        }

        // Reset to the initial values.
        public override void OnReset()
        {
            base.OnReset();
            target = null;
            moveDistance = 2f;
        }
    }
}
