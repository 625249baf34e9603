// Stand-in for the Unity engine: 2D physics. Bodies move by their velocity and slow by their drag;
// circle and box colliders answer overlap and ray queries and raise the trigger and collision messages.
// There is no collision response: overlapping bodies pass through each other.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
                if (NameToLayer(n) >= 0) mask |= 1 << NameToLayer(n);
            return mask;
        }
        internal static void Define(int layer, string name) => names[layer] = name;
        internal static void Reset()
        {
            Array.Clear(names);
            names[0] = "Default";
            names[2] = "Ignore Raycast";
            names[5] = "UI";
        }
    }

    public class Collider : Behaviour { }

    public abstract class Collider2D : Behaviour
    {
        static int nextId;
        [NonSerialized] internal readonly int m_Id = ++nextId;
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center => transform.TransformPoint(offset);
        internal float Angle => transform.eulerAngles.z;
        internal bool Live => enabled && !m_Destroyed && !gameObject.m_Asset && gameObject.activeInHierarchy;
        internal abstract bool OverlapsCircle(Vector2 c, float r);
        internal abstract bool OverlapsBox(Vector2 center, Vector2 half, float angle);
        internal abstract bool Raycast(Vector2 o, Vector2 d, out float distance);
        internal bool Overlaps(Collider2D other) =>
            other is CircleCollider2D c ? OverlapsCircle(c.Center, c.WorldRadius) : OverlapsBox(other.Center, ((BoxCollider2D)other).Half, other.Angle);

        internal static Vector2 Rotate(Vector2 v, float degrees)
        {
            double a = degrees * Mathf.Deg2Rad;
            float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
            return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));

        internal override bool OverlapsCircle(Vector2 c, float r) => (Center - c).sqrMagnitude <= (WorldRadius + r) * (WorldRadius + r);
        internal override bool OverlapsBox(Vector2 center, Vector2 half, float angle) =>
            BoxCollider2D.BoxCircle(center, half, angle, Center, WorldRadius);
        internal override bool Raycast(Vector2 o, Vector2 d, out float distance)
        {
            Vector2 m = o - Center;
            float b = Vector2.Dot(m, d), c = m.sqrMagnitude - WorldRadius * WorldRadius;
            distance = 0;
            if (c <= 0) return true;
            float disc = b * b - c;
            if (b > 0 || disc < 0) return false;
            distance = -b - (float)Math.Sqrt(disc);
            return true;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal Vector2 Half => new Vector2(size.x * Math.Abs(transform.lossyScale.x), size.y * Math.Abs(transform.lossyScale.y)) / 2;

        internal static bool BoxCircle(Vector2 center, Vector2 half, float angle, Vector2 c, float r)
        {
            Vector2 q = Rotate(c - center, -angle);
            Vector2 closest = new Vector2(Mathf.Clamp(q.x, -half.x, half.x), Mathf.Clamp(q.y, -half.y, half.y));
            return (q - closest).sqrMagnitude <= r * r;
        }

        internal override bool OverlapsCircle(Vector2 c, float r) => BoxCircle(Center, Half, Angle, c, r);

        static Vector2[] Corners(Vector2 c, Vector2 h, float angle) => new[] {
            c + Rotate(new Vector2(-h.x, -h.y), angle), c + Rotate(new Vector2(h.x, -h.y), angle),
            c + Rotate(new Vector2(h.x, h.y), angle), c + Rotate(new Vector2(-h.x, h.y), angle) };

        internal override bool OverlapsBox(Vector2 center, Vector2 half, float angle)
        {
            Vector2[] a = Corners(Center, Half, Angle), b = Corners(center, half, angle);
            foreach (Vector2 axis in new[] { Rotate(Vector2.up, Angle), Rotate(new Vector2(1, 0), Angle), Rotate(Vector2.up, angle), Rotate(new Vector2(1, 0), angle) })
            {
                float amin = float.MaxValue, amax = float.MinValue, bmin = float.MaxValue, bmax = float.MinValue;
                foreach (Vector2 p in a) { float d = Vector2.Dot(p, axis); amin = Math.Min(amin, d); amax = Math.Max(amax, d); }
                foreach (Vector2 p in b) { float d = Vector2.Dot(p, axis); bmin = Math.Min(bmin, d); bmax = Math.Max(bmax, d); }
                if (amax < bmin || bmax < amin) return false;
            }
            return true;
        }

        internal override bool Raycast(Vector2 o, Vector2 d, out float distance)
        {
            Vector2 lo = Rotate(o - Center, -Angle), ld = Rotate(d, -Angle), h = Half;
            float tmin = 0, tmax = float.PositiveInfinity;
            distance = 0;
            for (int i = 0; i < 2; i++)
            {
                float p = i == 0 ? lo.x : lo.y, v = i == 0 ? ld.x : ld.y, e = i == 0 ? h.x : h.y;
                if (Math.Abs(v) < 1e-9f)
                {
                    if (p < -e || p > e) return false;
                    continue;
                }
                float t1 = (-e - p) / v, t2 = (e - p) / v;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return true;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float mass = 1f;
        [NonSerialized] Vector2 force;

        public void AddForce(Vector2 f) => force += f;
        public void AddRelativeForce(Vector2 f) => force += (Vector2)(transform.rotation * (Vector3)f);

        internal void Step(float dt)
        {
            velocity += force / mass * dt;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0)
                transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
            velocity *= 1f / (1f + drag * dt);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();

        internal static void Reset() => touching.Clear();

        static List<Collider2D> Colliders(int layerMask)
        {
            var found = new List<Collider2D>();
            foreach (GameObject go in Engine.SceneObjects)
                if (((1 << go.layer) & layerMask) != 0)
                    foreach (Component c in go.m_Components)
                        if (c is Collider2D col && col.Live) found.Add(col);
            return found;
        }

        static int Fill(List<Collider2D> found, Collider2D[] results)
        {
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }

        static List<Collider2D> InCircle(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).FindAll(c => c.OverlapsCircle(point, radius));

        static List<Collider2D> InArea(Vector2 a, Vector2 b, int layerMask)
        {
            Vector2 center = (a + b) / 2, half = new Vector2(Math.Abs(a.x - b.x), Math.Abs(a.y - b.y)) / 2;
            return Colliders(layerMask).FindAll(c => c.OverlapsBox(center, half, 0));
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> found = InCircle(point, radius, layerMask);
            return found.Count > 0 ? found[0] : null;
        }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            InCircle(point, radius, layerMask).ToArray();
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers) =>
            Fill(InCircle(point, radius, layerMask), results);
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) =>
            InArea(pointA, pointB, layerMask).ToArray();
        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask = DefaultRaycastLayers) =>
            Fill(InArea(pointA, pointB, layerMask), results);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            Vector2 d = direction.normalized;
            if (d == Vector2.zero) return hit;
            float best = distance;
            foreach (Collider2D c in Colliders(layerMask))
                if (c.Raycast(origin, d, out float t) && t <= best)
                {
                    if (hit.collider != null && t == best) continue;
                    best = t;
                    hit = new RaycastHit2D { collider = c, distance = t, point = origin + d * t };
                }
            return hit;
        }

        static bool HasBody(Collider2D c) => c.GetComponentInParent<Rigidbody2D>() != null;

        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.SceneObjects)
                if (go.activeInHierarchy && go.GetComponent(typeof(Rigidbody2D)) is Rigidbody2D rb) rb.Step(dt);

            List<Collider2D> all = Colliders(~0);
            var now = new HashSet<(int, int)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !HasBody(a) && !HasBody(b)) continue;
                    var key = (Math.Min(a.m_Id, b.m_Id), Math.Max(a.m_Id, b.m_Id));
                    now.Add(key);
                    bool entered = !touching.Contains(key);
                    if (trigger)
                    {
                        string message = entered ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                        Engine.Message(a.gameObject, message, b);
                        Engine.Message(b.gameObject, message, a);
                    }
                    else if (entered)
                    {
                        Engine.Message(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b, otherCollider = a });
                        Engine.Message(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a, otherCollider = b });
                    }
                }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
