// Stand-in for Unity's 2D physics: colliders with axis-aligned bounds, rigidbodies that hold a
// velocity, point queries and the trigger/collision messages. Nothing is simulated: bodies move
// only when the game or the host moves them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        static int created;
        internal int order = ++created;

        internal virtual Vector2 LocalSize { get { return Vector2.zero; } }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float w = Mathf.Abs(LocalSize.x * s.x), h = Mathf.Abs(LocalSize.y * s.y);
                float r = transform.rotation.angle * Mathf.Deg2Rad;
                float c = Mathf.Abs(Mathf.Cos(r)), n = Mathf.Abs(Mathf.Sin(r));
                // Always centred on the transform position, and the rotated box is used for
                // circles too, unlike Unity. For example, a circle of radius 0.5 turned 45 degrees
                // gets a box about 1.41 wide here, where Unity's bounds stay 1 wide.
                return new Bounds(transform.position, new Vector3(w * c + h * n, w * n + h * c, 0));
            }
        }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal override void CopyTo(Component clone, Func<object, object> map)
        {
            base.CopyTo(clone, map);
            Collider2D c = (Collider2D)clone;
            c.isTrigger = isTrigger;
            c.sharedMaterial = sharedMaterial;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 LocalSize { get { return size; } }
        internal override void CopyTo(Component clone, Func<object, object> map)
        {
            base.CopyTo(clone, map);
            ((BoxCollider2D)clone).size = size;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 LocalSize { get { return new Vector2(radius * 2, radius * 2); } }
        internal override void CopyTo(Component clone, Func<object, object> map)
        {
            base.CopyTo(clone, map);
            ((CircleCollider2D)clone).radius = radius;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public bool isKinematic;

        /// <summary>
        /// Velocity changes at once, unlike Unity, which applies a force during the next physics
        /// step.
        /// </summary>
        public void AddForce(Vector2 force) { velocity += force / mass * Time.fixedDeltaTime; }

        internal override void CopyTo(Component clone, Func<object, object> map)
        {
            Rigidbody2D rb = (Rigidbody2D)clone;
            rb.velocity = velocity;
            rb.mass = mass;
            rb.isKinematic = isKinematic;
        }
    }

    /// <summary>
    /// The fields are only stored and no spring ever pulls on a body, unlike Unity's joint.
    /// </summary>
    public class SpringJoint2D : Behaviour
    {
        public float dampingRatio;
        public float distance;
        public float frequency;
        public bool autoConfigureDistance = true;
        public Vector2 connectedAnchor;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Live(int layerMask)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in Engine.scene)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.components)
                    if (c is Collider2D col && col.enabled && !col.destroyed && !Engine.destroyQueue.Contains(go)) list.Add(col);
            }
            list.Sort((a, b) => b.order.CompareTo(a.order));
            return list;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
        {
            // Tests the axis-aligned bounds, so a circle answers like its square, unlike Unity,
            // which tests the collider's real shape.
            return Live(layerMask).FindAll(c => c.bounds.Contains(point)).ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            Collider2D[] all = OverlapPointAll(point, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Sends the trigger and collision messages for the pairs whose bounds overlap.</summary>
        internal static void Step()
        {
            List<Collider2D> all = Live(~0);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<Collider2D> bodies = all.FindAll(c => c.attachedRigidbody != null);
            foreach (Collider2D a in bodies)
            {
                foreach (Collider2D b in all)
                {
                    if (a == b) continue;
                    if (a.attachedRigidbody == b.attachedRigidbody) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    var key = a.order < b.order ? (a, b) : (b, a);
                    if (!now.Add(key)) continue;
                    bool known = touching.Contains(key);
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, b, known ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                    }
                    else if (!known)
                    {
                        Vector2 va = a.attachedRigidbody != null ? a.attachedRigidbody.velocity : Vector2.zero;
                        Vector2 vb = b.attachedRigidbody != null ? b.attachedRigidbody.velocity : Vector2.zero;
                        Collide(a, b, va - vb);
                        Collide(b, a, vb - va);
                    }
                }
            }
            foreach (var key in touching)
                if (!now.Contains(key) && (key.Item1.isTrigger || key.Item2.isTrigger) && !key.Item1.destroyed && !key.Item2.destroyed)
                    Send(key.Item1, key.Item2, "OnTriggerExit2D");
            touching = now;
        }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            if (Engine.destroyQueue.Contains(a.gameObject) || Engine.destroyQueue.Contains(b.gameObject)) return;
            a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            if (Engine.destroyQueue.Contains(b.gameObject)) return;
            b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }

        static void Collide(Collider2D self, Collider2D other, Vector2 relative)
        {
            if (Engine.destroyQueue.Contains(self.gameObject) || Engine.destroyQueue.Contains(other.gameObject)) return;
            self.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject, relativeVelocity = relative }, SendMessageOptions.DontRequireReceiver);
        }
    }
}
