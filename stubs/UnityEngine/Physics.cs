// Stand-in for UnityEngine's Physics: ray and sphere queries with layer masks, and the fixed step that moves bodies and raises trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityStandIn;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public const int AllLayers = ~0;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static Dictionary<(object, object), bool> touching = new Dictionary<(object, object), bool>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static Physics()
        {
            Runner.OnReset += () =>
            {
                touching.Clear();
                ignoredLayers.Clear();
                gravity = new Vector3(0f, -9.81f, 0f);
            };
        }

        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignoredLayers.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
            else ignoredLayers.Remove((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignoredLayers.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        static bool InMask(Component c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.HasShape && c.Live) list.Add(c);
            return list;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return hits.ToArray();
            foreach (Collider c in LiveColliders())
            {
                if (!InMask(c, layerMask) || !c.GetShape().Ray(origin, d, out float t, out Vector3 n) || t > maxDistance) continue;
                hits.Add(new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c });
            }
            // Hits are returned sorted nearest first, unlike Unity, whose `RaycastAll` gives its
            // hits in no set order, so code that relies on this order passes here but not in
            // Unity.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) =>
            Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) =>
            Linecast(start, end, out _, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, AllLayers);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders())
                if (InMask(c, layerMask) && (c.GetShape().Closest(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            return found.ToArray();
        }

        static (object, object) Key(object a, object b) =>
            RuntimeHelpers.GetHashCode(a) <= RuntimeHelpers.GetHashCode(b) ? (a, b) : (b, a);

        // Overlap of two shapes; the normal points from b towards a, depth is the penetration along it.
        static bool Overlap(Shape a, Shape b, out Vector3 point, out Vector3 normal, out float depth)
        {
            point = normal = Vector3.zero; depth = 0f;
            if (a.sphere && b.sphere)
            {
                Vector3 d = a.c - b.c;
                float dist = d.magnitude;
                if (dist > a.r + b.r) return false;
                normal = dist > 1e-5f ? d / dist : Vector3.up;
                depth = a.r + b.r - dist;
                point = b.c + normal * b.r;
                return true;
            }
            if (a.sphere || b.sphere)
            {
                Shape s = a.sphere ? a : b, o = a.sphere ? b : a;
                Vector3 cp = o.Closest(s.c);
                Vector3 d = s.c - cp;
                float dist = d.magnitude;
                if (dist > s.r) return false;
                if (dist < 1e-5f) return AabbOverlap(a.Aabb(), b.Aabb(), out point, out normal, out depth);
                normal = a.sphere ? d / dist : -d / dist;
                depth = s.r - dist;
                point = cp;
                return true;
            }
            return AabbOverlap(a.Aabb(), b.Aabb(), out point, out normal, out depth);
        }

        static bool AabbOverlap(Bounds a, Bounds b, out Vector3 point, out Vector3 normal, out float depth)
        {
            point = normal = Vector3.zero; depth = float.PositiveInfinity;
            if (!a.Intersects(b)) return false;
            Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
            point = (lo + hi) * 0.5f;
            for (int i = 0; i < 3; i++)
            {
                float pen = hi[i] - lo[i];
                if (pen >= depth) continue;
                depth = pen;
                normal = Vector3.zero;
                normal[i] = a.center[i] >= b.center[i] ? 1f : -1f;
            }
            return true;
        }

        // Moving bodies are tested along the path they swept this step, so fast shells do not pass through thin targets.
        static bool Touch(Collider a, Collider b, Vector3 rel, out Vector3 point, out Vector3 normal, out float depth, out float back)
        {
            Shape sa = a.GetShape(), sb = b.GetShape();
            Bounds ba = sa.Aabb(), bb = sb.Aabb();
            float step = Math.Max(0.05f, 0.5f * Math.Min(Math.Min(ba.extents.x, ba.extents.y), Math.Min(Math.Min(ba.extents.z, bb.extents.x), Math.Min(bb.extents.y, bb.extents.z))));
            int n = Math.Min(64, (int)Math.Ceiling(rel.magnitude / step));
            Vector3 end = sa.c;
            for (int k = n; k >= 0; k--)
            {
                back = (float)k / Math.Max(n, 1);
                sa.c = end - rel * back;
                if (Overlap(sa, sb, out point, out normal, out depth)) return true;
            }
            point = normal = Vector3.zero; depth = back = 0f;
            return false;
        }

        internal static void Send(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb == null) continue;
                MethodInfo m = Find(mb.GetType(), message);
                if (m == null) continue;
                try
                {
                    m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException);
                }
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            methods[(type, name)] = found;
            return found;
        }

        static void SendBoth(Component self, string message, object arg, Component body)
        {
            Send(self.gameObject, message, arg);
            if (body != null && body.gameObject != self.gameObject) Send(body.gameObject, message, arg);
        }

        static Collision MakeCollision(Collider other, Vector3 point, Vector3 normal, Collider self, Vector3 relVel) => new Collision
        {
            collider = other,
            contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } },
            relativeVelocity = relVel
        };

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                if (rb != null && rb.gameObject.activeInHierarchy) rb.Integrate(dt);

            Dictionary<(object, object), bool> now = new Dictionary<(object, object), bool>();
            List<Collider> cols = LiveColliders();
            for (int i = 0; i < cols.Count; i++)
            {
                Collider a = cols[i];
                Rigidbody ra = a.attachedRigidbody;
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider b = cols[j];
                    Rigidbody rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynA = ra != null && !ra.isKinematic, dynB = rb != null && !rb.isKinematic;
                    if (!trigger && !dynA && !dynB) continue;
                    Vector3 rel = (ra != null ? ra.stepDelta : Vector3.zero) - (rb != null ? rb.stepDelta : Vector3.zero);
                    if (!Touch(a, b, rel, out Vector3 point, out Vector3 normal, out float depth, out float back)) continue;
                    (object, object) key = Key(a, b);
                    now[key] = trigger;
                    bool entered = !touching.ContainsKey(key);
                    if (trigger)
                    {
                        if (!entered) continue;
                        SendBoth(a, "OnTriggerEnter", b, ra);
                        SendBoth(b, "OnTriggerEnter", a, rb);
                        continue;
                    }
                    Vector3 da = ra != null ? ra.stepDelta : Vector3.zero, db = rb != null ? rb.stepDelta : Vector3.zero;
                    point -= db * back;
                    if (dynA) { ra.transform.position -= da * back; ra.stepDelta = da * (1f - back); }
                    if (dynB) { rb.transform.position -= db * back; rb.stepDelta = db * (1f - back); }
                    Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
                    Separate(dynA ? ra : null, dynB ? rb : null, normal, depth);
                    if (!entered) continue;
                    SendBoth(a, "OnCollisionEnter", MakeCollision(b, point, normal, a, vb - va), ra);
                    SendBoth(b, "OnCollisionEnter", MakeCollision(a, point, -normal, b, va - vb), rb);
                }
            }
            // Only pairs stored with a trigger flag of true reach an exit message here, so
            // non-trigger contacts never get `OnCollisionExit`, and no step sends `OnTriggerStay`
            // or `OnCollisionStay`, unlike Unity, which raises all of these.
            foreach (KeyValuePair<(object, object), bool> p in touching)
            {
                Collider a = (Collider)p.Key.Item1, b = (Collider)p.Key.Item2;
                if (!p.Value || now.ContainsKey(p.Key) || !a.Live || !b.Live) continue;
                SendBoth(a, "OnTriggerExit", b, a.attachedRigidbody);
                SendBoth(b, "OnTriggerExit", a, b.attachedRigidbody);
            }
            touching = now;
            Physics2D.Step();
        }

        // Plain response: dynamic bodies are pushed apart and lose their speed into each other.
        static void Separate(Rigidbody a, Rigidbody b, Vector3 normal, float depth)
        {
            if (a != null && b != null) depth *= 0.5f;
            if (a != null)
            {
                a.transform.position += normal * depth;
                float v = Vector3.Dot(a.velocity, normal);
                if (v < 0f) a.velocity -= normal * v;
            }
            if (b != null)
            {
                b.transform.position -= normal * depth;
                float v = Vector3.Dot(b.velocity, normal);
                if (v > 0f) b.velocity -= normal * v;
            }
        }
    }
}
