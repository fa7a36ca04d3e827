// Stand-in for UnityEngine's 2D physics pieces: Collider2D, BoxCollider2D, Rigidbody2D and their 2D trigger messages.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Only trigger contact is modelled, as overlap of axis-aligned world rectangles:
    /// OnTriggerEnter2D and OnTriggerExit2D are sent, but unlike Unity never OnTriggerStay2D or any
    /// OnCollision message, and Rigidbody2D keeps only its settings, with no velocity or gravity to
    /// move it.
    /// </summary>
    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }

    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        static Rigidbody2D() { Runner.PhysicsStep = Physics.Step; }

        public bool isKinematic { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
    }

    public class Collider2D : Behaviour
    {
        static Collider2D() { Runner.PhysicsStep = Physics.Step; }

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual Rect WorldRect() => new Rect(transform.position.x, transform.position.y, 0f, 0f);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        // Rotation is ignored: the box is axis-aligned in the x/y plane, scaled by the transform.
        internal override Rect WorldRect()
        {
            Vector3 s = transform.lossyScale;
            float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
            Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0f);
            return new Rect(c.x - w / 2f, c.y - h / 2f, w, h);
        }
    }

    internal static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static Physics2D() { Runner.OnReset += () => touching.Clear(); }

        static bool Live(Collider2D c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        public static void Step()
        {
            List<Collider2D> cols = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>()) if (Live(c)) cols.Add(c);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (!(a.isTrigger || b.isTrigger) || ra == null && rb == null || ra == rb) continue;
                    Rect p = a.WorldRect(), q = b.WorldRect();
                    if (p.xMin > q.xMax || q.xMin > p.xMax || p.yMin > q.yMax || q.yMin > p.yMax) continue;
                    var key = touching.Contains((b, a)) ? (b, a) : (a, b);
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    Send(a, "OnTriggerEnter2D", b, ra);
                    Send(b, "OnTriggerEnter2D", a, rb);
                }
            foreach (var (a, b) in touching)
            {
                if (now.Contains((a, b)) || !Live(a) || !Live(b)) continue;
                Send(a, "OnTriggerExit2D", b, a.attachedRigidbody);
                Send(b, "OnTriggerExit2D", a, b.attachedRigidbody);
            }
            touching = now;
        }

        static void Send(Collider2D self, string message, Collider2D other, Rigidbody2D body)
        {
            Physics.Send(self.gameObject, message, other);
            if (body != null && body.gameObject != self.gameObject) Physics.Send(body.gameObject, message, other);
        }
    }
}
