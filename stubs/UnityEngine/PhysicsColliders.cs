// Stand-in for UnityEngine's 3D colliders and hit records: Collider, BoxCollider, SphereCollider, WheelCollider, Collision, ContactPoint, RaycastHit.
using System;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Shape stands behind collider queries and models only a rotated box or a sphere; a collider
    /// class that does not override HasShape gets zero-size bounds at its position, and
    /// ClosestPoint returns that position.
    /// </summary>
    internal struct Shape
    {
        public bool sphere;
        public Vector3 c, half;
        public float r;
        public Quaternion rot;

        public Bounds Aabb()
        {
            if (sphere) return new Bounds(c, Vector3.one * (2f * r));
            Vector3 x = rot * new Vector3(half.x, 0f, 0f), y = rot * new Vector3(0f, half.y, 0f), z = rot * new Vector3(0f, 0f, half.z);
            Vector3 e = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
            return new Bounds(c, e * 2f);
        }

        public Vector3 Closest(Vector3 p)
        {
            if (sphere)
            {
                Vector3 d = p - c;
                return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
            }
            Vector3 l = Quaternion.Inverse(rot) * (p - c);
            l = new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
            return c + rot * l;
        }

        public bool Ray(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            if (sphere)
            {
                Vector3 m = o - c;
                float b = Vector3.Dot(m, d), q = m.sqrMagnitude - r * r;
                if (q <= 0f) return false;
                float disc = b * b - q;
                if (b > 0f || disc < 0f) return false;
                t = -b - (float)Math.Sqrt(disc);
                n = (o + d * t - c).normalized;
                return true;
            }
            Quaternion inv = Quaternion.Inverse(rot);
            Vector3 lo = inv * (o - c), ld = inv * d;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ld[i]) < 1e-9f)
                {
                    if (Math.Abs(lo[i]) > half[i]) return false;
                    continue;
                }
                float t1 = (-half[i] - lo[i]) / ld[i], t2 = (half[i] - lo[i]) / ld[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmin <= 0f || axis < 0) return false;
            Vector3 ln = Vector3.zero;
            ln[axis] = ld[axis] > 0f ? -1f : 1f;
            t = tmin;
            n = rot * ln;
            return true;
        }
    }

    public class Collider : Component
    {
        static Collider() { Runner.PhysicsStep = Physics.Step; }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public Bounds bounds => HasShape ? GetShape().Aabb() : new Bounds(transform.position, Vector3.zero);
        public Vector3 ClosestPoint(Vector3 p) => HasShape ? GetShape().Closest(p) : transform.position;

        internal virtual bool HasShape => false;
        internal virtual Shape GetShape() => default;
        internal bool Live => this != null && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool HasShape => true;
        // The box keeps the transform's rotation for queries; box-box contacts use the boxes' world AABBs.
        internal override Shape GetShape()
        {
            Vector3 s = transform.lossyScale;
            return new Shape
            {
                c = transform.TransformPoint(center),
                rot = transform.rotation,
                half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f
            };
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool HasShape => true;
        internal override Shape GetShape()
        {
            Vector3 s = transform.lossyScale;
            return new Shape
            {
                sphere = true,
                c = transform.TransformPoint(center),
                rot = Quaternion.identity,
                r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)))
            };
        }
    }

    /// <summary>
    /// Unlike Unity's WheelCollider, this one drives no suspension, motor, brake or steering forces
    /// into its Rigidbody; motorTorque, brakeTorque and mass are only stored.
    /// </summary>
    public class WheelCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public float mass { get; set; } = 20f;

        public bool isGrounded => GetGroundHit(out _);

        /// <summary>
        /// Unity's version fills a WheelHit; this one gives a RaycastHit: the nearest non-trigger
        /// hit outside the wheel's own Rigidbody on a ray down from the wheel centre, radius plus
        /// suspensionDistance long.
        /// </summary>
        public bool GetGroundHit(out RaycastHit hit)
        {
            Vector3 down = -transform.up;
            Rigidbody own = attachedRigidbody;
            hit = default;
            float best = float.PositiveInfinity;
            foreach (RaycastHit h in Physics.RaycastAll(transform.TransformPoint(center), down, radius + suspensionDistance, Physics.DefaultRaycastLayers))
            {
                if (h.collider.isTrigger || (own != null && h.collider.attachedRigidbody == own) || h.distance >= best) continue;
                best = h.distance;
                hit = h;
            }
            return best < float.PositiveInfinity;
        }

        /// <summary>
        /// Unity's pose also turns the wheel about its axle as it rolls; here the rotation carries
        /// only steerAngle on top of the transform's rotation.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            Vector3 top = transform.TransformPoint(center);
            pos = GetGroundHit(out RaycastHit h) ? top - transform.up * (h.distance - radius) : top - transform.up * suspensionDistance;
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
        public ContactPoint[] contacts { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }
}
