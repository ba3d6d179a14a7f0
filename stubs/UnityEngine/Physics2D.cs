// Stand-in for the Unity engine: 2D bodies, box colliders, trigger contacts and linecasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public float drag;
        public Vector2 velocity;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        [NonSerialized] internal Vector2 force;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }

        /// <summary>velocity += f/mass·dt, damped by drag, position += velocity·dt.</summary>
        internal void Integrate(float dt)
        {
            // No gravity is ever added here; in Unity a dynamic body with the default gravity
            // scale also falls under Physics2D.gravity.
            if (bodyType == RigidbodyType2D.Static) { velocity = Vector2.zero; force = Vector2.zero; return; }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += force / mass * dt;
                velocity *= 1f / (1f + drag * dt);
            }
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        internal virtual Vector2 HalfSize => Vector2.zero;

        internal void Bounds(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.localScale;
            Vector2 c = (Vector2)transform.position + offset;
            Vector2 h = new Vector2(HalfSize.x * Math.Abs(s.x), HalfSize.y * Math.Abs(s.y));
            min = c - h;
            max = c + h;
        }

        internal bool Overlaps(Collider2D o)
        {
            Bounds(out Vector2 a0, out Vector2 a1);
            o.Bounds(out Vector2 b0, out Vector2 b1);
            return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 HalfSize => size / 2;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>The colliders a segment crosses, nearest first.</summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end)
        {
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Engine.Live<Collider2D>())
            {
                if (!c.enabled) continue;
                c.Bounds(out Vector2 min, out Vector2 max);
                if (Clip(start, end, min, max, out float t))
                    hits.Add(new RaycastHit2D { collider = c, distance = (end - start).magnitude * t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Clip(Vector2 a, Vector2 b, Vector2 min, Vector2 max, out float enter)
        {
            float t0 = 0, t1 = 1;
            float[] p = { a.x, a.y }, d = { b.x - a.x, b.y - a.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (p[i] < lo[i] || p[i] > hi[i]) { enter = 0; return false; } continue; }
                float u = (lo[i] - p[i]) / d[i], v = (hi[i] - p[i]) / d[i];
                if (u > v) (u, v) = (v, u);
                t0 = Math.Max(t0, u);
                t1 = Math.Min(t1, v);
                if (t0 > t1) { enter = 0; return false; }
            }
            enter = t0;
            return true;
        }
    }
}
