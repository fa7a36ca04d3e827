// Stand-in for UnityEngine's Rigidbody: velocity, forces and gravity integrated on each fixed step.
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Integrate turns the gathered force and torque, gravity and drag into velocity and moves the
    /// transform itself; this Rigidbody has none of Unity's constraints, interpolation or inertia
    /// tensor settings.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        static Rigidbody() { Runner.PhysicsStep = Physics.Step; }

        Vector3 force, torque;
        internal Vector3 stepDelta;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        /// <summary>
        /// Unity's position and rotation setters move the body and let the transform follow after
        /// the next physics step, and MovePosition and MoveRotation move it during that step; here
        /// all four write the transform at once.
        /// </summary>
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MovePosition(Vector3 p) { position = p; }
        public void MoveRotation(Quaternion q) { rotation = q; }

        public bool IsSleeping() =>
            isKinematic || (velocity.sqrMagnitude < 0.01f && angularVelocity.sqrMagnitude < 0.01f && force == Vector3.zero && torque == Vector3.zero);

        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                case ForceMode.VelocityChange: velocity += f; break;
            }
        }
        public void AddRelativeForce(Vector3 f) => AddForce(transform.TransformDirection(f), ForceMode.Force);
        public void AddRelativeForce(Vector3 f, ForceMode mode) => AddForce(transform.TransformDirection(f), mode);

        // Inertia is taken as the mass for every axis.
        public void AddTorque(Vector3 t) => AddTorque(t, ForceMode.Force);
        public void AddTorque(Vector3 t, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: torque += t / mass; break;
                case ForceMode.Acceleration: torque += t; break;
                case ForceMode.Impulse: angularVelocity += t / mass; break;
                case ForceMode.VelocityChange: angularVelocity += t; break;
            }
        }
        public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(t), mode);

        public void AddForceAtPosition(Vector3 f, Vector3 p) => AddForceAtPosition(f, p, ForceMode.Force);
        public void AddForceAtPosition(Vector3 f, Vector3 p, ForceMode mode)
        {
            AddForce(f, mode);
            AddTorque(Vector3.Cross(p - worldCenterOfMass, f), mode);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) =>
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode = ForceMode.Force)
        {
            Vector3 centre = worldCenterOfMass;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            float dist = Vector3.Distance(centre, explosionPosition);
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            Vector3 dir = (centre - from).normalized;
            if (dir == Vector3.zero) dir = Vector3.up;
            AddForce(dir * (explosionForce * scale), mode);
        }

        public Vector3 GetPointVelocity(Vector3 p) => velocity + Vector3.Cross(angularVelocity, p - worldCenterOfMass);

        internal void Integrate(float dt)
        {
            stepDelta = Vector3.zero;
            if (isKinematic)
            {
                force = torque = Vector3.zero;
                return;
            }
            Vector3 v = velocity + force * dt;
            if (useGravity) v += Physics.gravity * dt;
            v *= Mathf.Clamp01(1f - drag * dt);
            Vector3 w = (angularVelocity + torque * dt) * Mathf.Clamp01(1f - angularDrag * dt);
            velocity = v;
            angularVelocity = w;
            force = torque = Vector3.zero;
            stepDelta = v * dt;
            transform.position += stepDelta;
            float angle = w.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, w) * transform.rotation;
        }
    }
}
