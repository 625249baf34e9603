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
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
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

    /// <summary>A collider's shape in the world: a circle, or a box with its axes.</summary>
    internal struct Shape
    {
        public Vector2 center, half, ax, ay;
        public float radius, bound;
        public bool circle;

        public static Shape Box(Vector2 center, Vector2 half, Vector2 ax, Vector2 ay) =>
            new Shape { center = center, half = half, ax = ax, ay = ay, bound = half.magnitude };

        float Extent(Vector2 axis) => circle ? radius : Math.Abs(half.x * Vector2.Dot(ax, axis)) + Math.Abs(half.y * Vector2.Dot(ay, axis));

        public bool Overlaps(Shape o)
        {
            Vector2 d = o.center - center;
            if (d.sqrMagnitude > (bound + o.bound) * (bound + o.bound)) return false;
            if (circle && o.circle) return true;
            if (circle) return o.Overlaps(this);
            if (o.circle)
            {
                Vector2 q = new Vector2(Vector2.Dot(d, ax), Vector2.Dot(d, ay));
                Vector2 closest = new Vector2(Mathf.Clamp(q.x, -half.x, half.x), Mathf.Clamp(q.y, -half.y, half.y));
                return (q - closest).sqrMagnitude <= o.radius * o.radius;
            }
            foreach (Vector2 axis in new[] { ax, ay, o.ax, o.ay })
                if (Math.Abs(Vector2.Dot(d, axis)) > Extent(axis) + o.Extent(axis)) return false;
            return true;
        }

        /// <summary>The distance along a unit direction at which the ray enters; 0 from inside.</summary>
        public bool Raycast(Vector2 o, Vector2 d, out float distance)
        {
            distance = 0;
            Vector2 m = o - center;
            if (circle)
            {
                float b = Vector2.Dot(m, d), c = m.sqrMagnitude - radius * radius;
                if (c <= 0) return true;
                float disc = b * b - c;
                if (b > 0 || disc < 0) return false;
                distance = -b - (float)Math.Sqrt(disc);
                return true;
            }
            float tmin = 0, tmax = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                Vector2 axis = i == 0 ? ax : ay;
                float p = Vector2.Dot(m, axis), v = Vector2.Dot(d, axis), e = i == 0 ? half.x : half.y;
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

    public abstract class Collider2D : Behaviour
    {
        static int nextId;
        [NonSerialized] internal readonly int m_Id = ++nextId;
        public bool isTrigger;
        Vector2 m_Offset;
        public Vector2 offset { get => m_Offset; set { m_Offset = value; Transform.version++; } }

        [NonSerialized] long shapeVersion = -1;
        [NonSerialized] Shape shape;

        internal bool Live => enabled && !m_Destroyed && !gameObject.m_Asset && gameObject.activeInHierarchy;
        internal Shape Shape()
        {
            if (shapeVersion != Transform.version)
            {
                shape = WorldShape();
                shapeVersion = Transform.version;
            }
            return shape;
        }
        internal abstract Shape WorldShape();
    }

    public class CircleCollider2D : Collider2D
    {
        float m_Radius = 0.5f;
        public float radius { get => m_Radius; set { m_Radius = value; Transform.version++; } }

        internal override Shape WorldShape()
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            return new Shape { circle = true, center = transform.TransformPoint(offset), radius = r, bound = r };
        }
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 m_Size = new Vector2(1, 1);
        public Vector2 size { get => m_Size; set { m_Size = value; Transform.version++; } }

        internal override Shape WorldShape()
        {
            Vector3 scale = transform.lossyScale;
            Quaternion rotation = transform.rotation;
            Vector2 half = new Vector2(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y)) / 2;
            return UnityEngine.Shape.Box(transform.TransformPoint(offset), half,
                ((Vector2)(rotation * Vector3.right)).normalized, ((Vector2)(rotation * Vector3.up)).normalized);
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

        /// <summary>
        /// No gravity is applied in this stub. In Unity, a dynamic body with its default gravity
        /// scale of 1 falls under the Physics2D gravity setting.
        /// </summary>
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

        internal static void Reset()
        {
            touching.Clear();
            all.Clear();
        }

        internal static readonly List<Collider2D> all = new List<Collider2D>();

        static List<Collider2D> Colliders(int layerMask)
        {
            var found = new List<Collider2D>();
            foreach (Collider2D c in all)
                if (((1 << c.gameObject.layer) & layerMask) != 0 && c.Live) found.Add(c);
            return found;
        }

        static int Fill(List<Collider2D> found, Collider2D[] results)
        {
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }

        static List<Collider2D> Overlapping(Shape shape, int layerMask) => Colliders(layerMask).FindAll(c => c.Shape().Overlaps(shape));

        static List<Collider2D> InCircle(Vector2 point, float radius, int layerMask) =>
            Overlapping(new Shape { circle = true, center = point, radius = radius, bound = radius }, layerMask);

        static List<Collider2D> InArea(Vector2 a, Vector2 b, int layerMask) =>
            Overlapping(Shape.Box((a + b) / 2, new Vector2(Math.Abs(a.x - b.x), Math.Abs(a.y - b.y)) / 2, new Vector2(1, 0), Vector2.up), layerMask);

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
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) =>
            Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            Vector2 d = direction.normalized;
            if (d == Vector2.zero) return hit;
            float best = distance;
            foreach (Collider2D c in Colliders(layerMask))
                if (c.Shape().Raycast(origin, d, out float t) && t <= best)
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

            List<Collider2D> live = Colliders(~0);
            Shape[] shapes = live.ConvertAll(c => c.Shape()).ToArray();
            var now = new HashSet<(int, int)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (!shapes[i].Overlaps(shapes[j]) || a.gameObject == b.gameObject) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Trigger pairs raise messages even when neither collider has a Rigidbody2D.
                    // Unity needs a body on at least one side before it sends trigger messages.
                    if (!trigger && !HasBody(a) && !HasBody(b)) continue;
                    var key = (Math.Min(a.m_Id, b.m_Id), Math.Max(a.m_Id, b.m_Id));
                    now.Add(key);
                    bool entered = !touching.Contains(key);
                    if (trigger)
                    {
                        string message = entered ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                        Engine.Deliver(a.gameObject, message, b, true);
                        Engine.Deliver(b.gameObject, message, a, true);
                    }
                    else if (entered)
                    {
                        Engine.Deliver(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b, otherCollider = a }, true);
                        Engine.Deliver(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a, otherCollider = b }, true);
                    }
                }
            // Pairs that stop touching are just dropped: no OnTriggerExit2D or OnCollisionExit2D
            // is sent. Colliding pairs also get no OnCollisionStay2D. Unity sends all three of
            // these messages.
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
