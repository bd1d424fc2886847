// Stand-in for Unity's 2D physics, the least that the app's scripts need: a non-kinematic Rigidbody2D falls
// under gravity; box and circle colliders overlap as boxes (turned to whole axis-aligned boxes); two solid
// colliders meeting give OnCollisionEnter2D and the moving body bounces, so contacts repeat; a trigger gives
// OnTriggerEnter2D, OnTriggerStay2D and OnTriggerExit2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector2 LocalSize
        {
            get { return new Vector2(1f, 1f); }
        }

        // The world box: centre and half extents.
        internal void Bounds(out Vector2 centre, out Vector2 half)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector3 p = t.position;
            centre = new Vector2(p.x, p.y);
            float w = Math.Abs(LocalSize.x * s.x), h = Math.Abs(LocalSize.y * s.y);
            double a = t.worldAngle * Math.PI / 180.0;
            float c = (float)Math.Abs(Math.Cos(a)), n = (float)Math.Abs(Math.Sin(a));
            half = new Vector2((w * c + h * n) / 2f, (w * n + h * c) / 2f);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 LocalSize
        {
            get { return size; }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 LocalSize
        {
            get { return new Vector2(2f * radius, 2f * radius); }
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float gravityScale = 1f;
        /// <summary>
        /// Unity's Rigidbody2D has no bounciness field; there the bounce comes from a
        /// PhysicsMaterial2D.
        /// </summary>
        public float bounciness = 0.5f;
        public Vector2 velocity;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts = new ContactPoint2D[0];
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
    }

    public static partial class Engine
    {
        private static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        static partial void StepPhysics()
        {
            var colliders = new List<Collider2D>();
            foreach (Component c in SceneComponents())
                if (c is Collider2D && ((Collider2D)c).enabled && c.gameObject.activeInHierarchy) colliders.Add((Collider2D)c);

            float dt = Time.deltaTime;
            foreach (Collider2D c in colliders)
            {
                Rigidbody2D body = c.GetComponent<Rigidbody2D>();
                if (body == null || body.isKinematic || c.isTrigger) continue;
                body.velocity = new Vector2(body.velocity.x + Physics2D.gravity.x * body.gravityScale * dt, body.velocity.y + Physics2D.gravity.y * body.gravityScale * dt);
                Vector3 p = c.transform.position;
                c.transform.position = new Vector3(p.x + body.velocity.x * dt, p.y + body.velocity.y * dt, p.z);
                foreach (Collider2D other in colliders)
                    if (other.gameObject != c.gameObject && !other.isTrigger && !c.destroyed && !other.destroyed) Collide(c, body, other);
            }

            var now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Trigger messages pass here between any two colliders, even when neither has
                    // a Rigidbody2D, while Unity sends them only when at least one side has a
                    // Rigidbody2D.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !Overlap(a, b)) continue;
                    var pair = new KeyValuePair<Collider2D, Collider2D>(a, b);
                    now.Add(pair);
                    string message = touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    Tell(a, message, b);
                    Tell(b, message, a);
                }
            foreach (KeyValuePair<Collider2D, Collider2D> pair in touching)
                if (!now.Contains(pair) && !pair.Key.destroyed && !pair.Value.destroyed)
                {
                    Tell(pair.Key, "OnTriggerExit2D", pair.Value);
                    Tell(pair.Value, "OnTriggerExit2D", pair.Key);
                }
            touching = now;
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 ca, ha, cb, hb;
            a.Bounds(out ca, out ha);
            b.Bounds(out cb, out hb);
            return Math.Abs(ca.x - cb.x) < ha.x + hb.x - 1e-4f && Math.Abs(ca.y - cb.y) < ha.y + hb.y - 1e-4f;
        }

        // A moving body that meets a solid collider is pushed back out along the shallower axis and bounces.
        private static void Collide(Collider2D c, Rigidbody2D body, Collider2D other)
        {
            if (!Overlap(c, other)) return;
            Vector2 ca, ha, cb, hb;
            c.Bounds(out ca, out ha);
            other.Bounds(out cb, out hb);
            float dx = ha.x + hb.x - Math.Abs(ca.x - cb.x), dy = ha.y + hb.y - Math.Abs(ca.y - cb.y);
            Vector3 p = c.transform.position;
            if (dy <= dx)
            {
                c.transform.position = new Vector3(p.x, p.y + (ca.y >= cb.y ? dy : -dy), p.z);
                body.velocity = new Vector2(body.velocity.x, -body.velocity.y * body.bounciness);
            }
            else
            {
                c.transform.position = new Vector3(p.x + (ca.x >= cb.x ? dx : -dx), p.y, p.z);
                body.velocity = new Vector2(-body.velocity.x * body.bounciness, body.velocity.y);
            }
            var point = new ContactPoint2D { point = new Vector2(ca.x, ca.y - ha.y) };
            Tell(c, "OnCollisionEnter2D", new Collision2D { collider = other, contacts = new[] { point } });
            Tell(other, "OnCollisionEnter2D", new Collision2D { collider = c, contacts = new[] { point } });
        }

        private static void Tell(Collider2D target, string message, object argument)
        {
            if (target.destroyed) return;
            foreach (Component mb in target.gameObject.components.ToArray())
            {
                // Disabled scripts are skipped here, whereas Unity also sends collision and
                // trigger messages to disabled MonoBehaviours.
                if (!(mb is MonoBehaviour) || !((MonoBehaviour)mb).enabled) continue;
                System.Reflection.MethodInfo m = Messages.FindMethod(mb.GetType(), message);
                if (m != null) Call(mb, m, m.GetParameters().Length == 0 ? new object[0] : new[] { argument });
            }
        }
    }
}
