// Stand-in for Unity's physics and camera (UnityEngine): not the real thing. Colliders are axis-aligned
// boxes and spheres; queries and trigger messages are computed from their bounds, without simulation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Rigidbody2D : Component
    {
    }

    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }
        internal virtual bool Overlaps(Bounds other) => bounds.Intersects(other);
        internal virtual bool Touches(Vector3 point, float radius) => (bounds.ClosestPoint(point) - point).magnitude <= radius;

        /// <summary>Distance along the segment where it enters the box, or -1; a start inside does not count.</summary>
        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        internal virtual float Enter(Vector3 start, Vector3 end)
        {
            Bounds b = bounds;
            float enter = 0, exit = 1;
            Vector3 d = end - start;
            for (int axis = 0; axis < 3; axis++)
            {
                float s = Axis(start, axis), dir = Axis(d, axis), min = Axis(b.min, axis), max = Axis(b.max, axis);
                if (Mathf.Abs(dir) < 1e-7f)
                {
                    if (s < min || s > max)
                        return -1;
                    continue;
                }
                float t1 = (min - s) / dir, t2 = (max - s) / dir;
                enter = System.MathF.Max(enter, System.MathF.Min(t1, t2));
                exit = System.MathF.Min(exit, System.MathF.Max(t1, t2));
            }
            return enter <= exit && enter > 0 ? enter : -1;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        /// <summary>
        /// Only the x scale feeds the world radius in this stub; Unity scales a sphere collider's
        /// radius by the largest absolute axis of the lossy scale, so a non-uniform scale gives a
        /// different sphere here.
        /// </summary>
        float worldRadius => radius * Mathf.Abs(transform.lossyScale.x);
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * worldRadius * 2);
        internal override bool Touches(Vector3 point, float r) => (bounds.center - point).magnitude <= worldRadius + r;
        internal override bool Overlaps(Bounds other) => Touches(other.ClosestPoint(bounds.center), 0);

        internal override float Enter(Vector3 start, Vector3 end)
        {
            Vector3 d = end - start, f = start - bounds.center;
            float a = Vector3.Dot(d, d), b = 2 * Vector3.Dot(f, d), c = Vector3.Dot(f, f) - worldRadius * worldRadius;
            float disc = b * b - 4 * a * c;
            if (c <= 0 || disc < 0)
                return -1;
            float t = (-b - Mathf.Sqrt(disc)) / (2 * a);
            return t >= 0 && t <= 1 ? t : -1;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(offset), Vector3.Scale(transform.lossyScale, size));
                b.extents = new Vector3(b.extents.x, b.extents.y, float.PositiveInfinity);
                return b;
            }
        }
    }

    /// <summary>Queries and the trigger step, which sends OnTriggerEnter(2D) when bounds start to overlap.</summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();

        static IEnumerable<Collider> Colliders(int layerMask) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Any(c => c.Enter(start, end) >= 0);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Any(c => c.Touches(position, radius));

        /// <summary>
        /// Each fixed step sends only OnTriggerEnter, and only for pairs that were not overlapping
        /// in the previous step; unlike Unity, this stub never sends OnTriggerStay, OnTriggerExit
        /// or OnCollision messages.
        /// </summary>
        internal static void Step()
        {
            var now = new HashSet<(int, int)>();
            Touch<Collider, Rigidbody>(c => c.isTrigger, (a, b) => a.Overlaps(b.bounds), "OnTriggerEnter", now);
            Touch<Collider2D, Rigidbody2D>(c => c.isTrigger, (a, b) => a.bounds.Intersects(b.bounds), "OnTriggerEnter2D", now);
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>Pairs where a trigger is involved, a body is attached and the bounds overlap; new pairs get the message.</summary>
        static void Touch<TCollider, TBody>(System.Func<TCollider, bool> isTrigger, System.Func<TCollider, TCollider, bool> overlap, string message, HashSet<(int, int)> now)
            where TCollider : Behaviour where TBody : Component
        {
            var colliders = Object.FindObjectsOfType<TCollider>().Where(c => c.enabled).ToList();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    TCollider a = colliders[i], b = colliders[j];
                    if (Pair(a, b, isTrigger(a) || isTrigger(b), HasBody<TBody>(a) || HasBody<TBody>(b), overlap(a, b), now))
                        Notify(a, b, message);
                }
        }

        static bool HasBody<T>(Component c) where T : Component
        {
            for (var t = c.transform; t != null; t = t.parent)
                if (t.GetComponent<T>() != null)
                    return true;
            return false;
        }

        static bool Pair(Object a, Object b, bool trigger, bool body, bool overlap, HashSet<(int, int)> now)
        {
            if (!trigger || !body || !overlap)
                return false;
            var key = (a.GetInstanceID(), b.GetInstanceID());
            now.Add(key);
            return !touching.Contains(key);
        }

        static void Notify(Component a, Component b, string message)
        {
            foreach (var script in a.GetComponents<MonoBehaviour>())
                StandIn.Send(script, message, b);
            foreach (var script in b.GetComponents<MonoBehaviour>())
                StandIn.Send(script, message, a);
        }

        internal static void Reset() => touching.Clear();
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an object tagged MainCamera.</summary>
        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }
}
