// Stand-in for UnityEngine.AI: a NavMeshAgent that moves straight toward its destination, and NavMesh sampling that accepts every point.
using UnityStandIn;

namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        static NavMeshAgent() { Runner.AfterUpdate += MoveAll; }

        Vector3 target;
        Vector3 simPosition;
        bool simStarted;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public int avoidancePriority { get; set; } = 50;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public bool hasPath { get; private set; }
        /// <summary>
        /// This is always false, since the path is set at once, whereas Unity's agent can report a
        /// pending path for a while after SetDestination.
        /// </summary>
        public bool pathPending => false;
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
        public Vector3 velocity { get; set; }

        public Vector3 destination
        {
            get => hasPath ? target : nextPosition;
            set => SetDestination(value);
        }

        public Vector3 nextPosition
        {
            get => simStarted && !updatePosition ? simPosition : transform.position;
            set { simPosition = value; simStarted = true; }
        }

        public float remainingDistance => hasPath ? Vector3.Distance(nextPosition, target) : 0f;

        public Vector3 desiredVelocity
        {
            get
            {
                if (!hasPath || isStopped) return Vector3.zero;
                Vector3 to = target - nextPosition;
                return to.magnitude <= stoppingDistance ? Vector3.zero : to.normalized * speed;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        public void ResetPath() { hasPath = false; velocity = Vector3.zero; }
        public void Stop() { isStopped = true; velocity = Vector3.zero; }
        public void Resume() { isStopped = false; }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            simPosition = newPosition;
            hasPath = false;
            velocity = Vector3.zero;
            return true;
        }

        static void MoveAll()
        {
            foreach (NavMeshAgent a in Object.FindObjectsOfType<NavMeshAgent>())
                if (a != null && a.enabled && a.gameObject.activeInHierarchy) a.Move(Time.deltaTime);
        }

        /// <summary>
        /// The agent moves in a straight line toward target at full speed, with no acceleration,
        /// obstacles or avoidance, whereas Unity's agent follows a NavMesh path and accelerates.
        /// </summary>
        void Move(float dt)
        {
            Vector3 from = nextPosition;
            if (!simStarted) { simPosition = from; simStarted = true; }
            Vector3 v = desiredVelocity;
            Vector3 next = v == Vector3.zero || dt <= 0f ? from : Vector3.MoveTowards(from, target, speed * dt);
            velocity = dt > 0f ? (next - from) / dt : Vector3.zero;
            if (hasPath && (next - target).sqrMagnitude < 1e-6f) hasPath = false;
            simPosition = next;
            if (updatePosition) transform.position = next;
            Vector3 flat = new Vector3(v.x, 0f, v.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// This always succeeds with the source point itself, whatever maxDistance and areaMask
        /// are, whereas Unity returns false when no NavMesh point lies within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, hit = true };
            return true;
        }
    }
}
