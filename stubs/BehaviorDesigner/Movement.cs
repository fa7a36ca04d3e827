// Stand-in for Behavior Designer's Movement and Tactical packs: the NavMeshMovement base task, MovementUtility sight checks and IDamageable.
using UnityEngine;
using UnityEngine.AI;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    public abstract class NavMeshMovement : Action
    {
        public SharedFloat speed = 10;
        public SharedFloat arriveDistance = 0.2f;
        public SharedBool _StopOnTaskEnd = true;

        protected NavMeshAgent navMeshAgent;

        public override void OnAwake() { navMeshAgent = GetComponent<NavMeshAgent>(); }

        public override void OnStart() { navMeshAgent.speed = speed.Value; }

        protected bool SetDestination(Vector3 destination)
        {
            navMeshAgent.Resume();
            return navMeshAgent.SetDestination(destination);
        }

        protected bool HasArrived() => !navMeshAgent.pathPending && navMeshAgent.remainingDistance <= arriveDistance.Value;

        protected void Stop() { navMeshAgent.Stop(); }

        protected bool SamplePosition(Vector3 position) => NavMesh.SamplePosition(position, out NavMeshHit hit, 2f, NavMesh.AllAreas);

        public override void OnEnd()
        {
            if (_StopOnTaskEnd.Value) Stop();
        }

        public override void OnReset()
        {
            speed = 10;
            arriveDistance = 0.2f;
            _StopOnTaskEnd = true;
        }
    }

    public static class MovementUtility
    {
        public static GameObject WithinSight(Transform transform, Vector3 positionOffset, float fieldOfViewAngle, float viewDistance, GameObject targetObject, Vector3 targetOffset, LayerMask ignoreLayerMask)
        {
            if (targetObject == null) return null;
            Vector3 origin = transform.TransformPoint(positionOffset);
            Vector3 direction = targetObject.transform.TransformPoint(targetOffset) - origin;
            float distance = direction.magnitude;
            if (distance > viewDistance || Vector3.Angle(direction, transform.forward) > fieldOfViewAngle * 0.5f) return null;
            if (Physics.Raycast(origin, direction, out RaycastHit hit, distance, ~ignoreLayerMask.value))
            {
                for (var t = hit.transform; t != null; t = t.parent)
                    if (t == targetObject.transform) return targetObject;
                if (hit.transform.root != transform.root) return null;
            }
            return targetObject;
        }
    }
}

namespace BehaviorDesigner.Runtime.Tactical
{
    public interface IDamageable
    {
        void Damage(float amount);
        bool IsAlive();
    }
}
