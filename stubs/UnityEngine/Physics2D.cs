/*
 * Plain stand-in of Unity's 2D physics (Unity cannot run here): box and edge colliders, bodies with
 * velocity, gravity and forces, pushing dynamic bodies out of solid colliders with friction,
 * trigger and collision messages, ignored pairs, layers and line casts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D { None = 0, FreezeRotation = 4, FreezeAll = 7 }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size { get { return Vector2.zero; } }
        internal virtual Vector2 Center { get { return Vector2.zero; } }

        /// <summary>
        /// The transform's rotation does not turn the box here, since the size is only scaled,
        /// unlike Unity, whose bounds enclose the rotated shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var scale = transform.lossyScale;
                var size = new Vector3(Mathf.Abs(Size.x * scale.x), Mathf.Abs(Size.y * scale.y), 0);
                return new Bounds(transform.TransformPoint(offset + Center), size);
            }
        }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size { get { return size; } }
    }

    // A line through points (a slope, stairs): solid along the line only; bounds hold the points.
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        Vector2 Min { get { return new Vector2(points.Min(p => p.x), points.Min(p => p.y)); } }
        Vector2 Max { get { return new Vector2(points.Max(p => p.x), points.Max(p => p.y)); } }
        internal override Vector2 Size { get { return Max - Min; } }
        internal override Vector2 Center { get { return (Min + Max) / 2; } }
        internal Vector2[] World { get { return points.Select(p => (Vector2)transform.TransformPoint(offset + p)).ToArray(); } }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        internal Vector2 lastVelocity;

        // Force times the step, with a mass of 1.
        public void AddForce(Vector2 force)
        {
            // Here the change is also scaled by Time.timeScale; in Unity a force changes velocity
            // per step by the force times fixedDeltaTime over the mass, with no timeScale factor.
            velocity += force * Time.fixedDeltaTime * Time.timeScale;
        }
        public bool IsSleeping() { return isKinematic || velocity.sqrMagnitude < 0.0001f; }
    }

    /// <summary>
    /// Nothing holds the body at a distance here, unlike Unity's joint, which keeps its body at a
    /// set distance from the anchor.
    /// </summary>
    public class DistanceJoint2D : Behaviour
    {
        public Vector2 connectedAnchor;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public float fraction { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value;

        /// <summary>
        /// A name that is not known is added as a new layer here, unlike Unity, which returns -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public static class Physics2D
    {
        const float Touch = 0.01f;
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<Tuple<Collider2D, Collider2D>> ignored = new HashSet<Tuple<Collider2D, Collider2D>>();
        static HashSet<int> ignoredLayers = new HashSet<int>();
        static Dictionary<Tuple<Collider2D, Collider2D>, bool> contacts = new Dictionary<Tuple<Collider2D, Collider2D>, bool>();

        internal static void Reset()
        {
            ignored.Clear();
            contacts.Clear();
        }

        static Tuple<Collider2D, Collider2D> Pair(Collider2D a, Collider2D b)
        {
            return a.id < b.id ? Tuple.Create(a, b) : Tuple.Create(b, a);
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) ignored.Add(Pair(collider1, collider2));
            else ignored.Remove(Pair(collider1, collider2));
        }
        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            return ignored.Contains(Pair(collider1, collider2));
        }
        // The layer collision matrix of the project's settings.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignoredLayers.Add(layer1 * 32 + layer2); ignoredLayers.Add(layer2 * 32 + layer1); }
            else { ignoredLayers.Remove(layer1 * 32 + layer2); ignoredLayers.Remove(layer2 * 32 + layer1); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers.Contains(layer1 * 32 + layer2); }

        internal static List<Collider2D> Colliders()
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
        }

        static bool Interact(Collider2D a, Collider2D b)
        {
            return a.attachedRigidbody != b.attachedRigidbody && !GetIgnoreCollision(a, b)
                && !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
        }

        // Overlap of two boxes on each axis; touching boxes overlap by zero.
        static Vector2 Overlap(Bounds a, Bounds b)
        {
            return new Vector2(a.extents.x + b.extents.x - Mathf.Abs(a.center.x - b.center.x),
                a.extents.y + b.extents.y - Mathf.Abs(a.center.y - b.center.y));
        }

        internal static void Simulate(float dt)
        {
            var colliders = Colliders();
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.lastVelocity = body.velocity;
                if (body.constraints == RigidbodyConstraints2D.FreezeAll) body.velocity = Vector2.zero;
                if (body.isKinematic || body.constraints == RigidbodyConstraints2D.FreezeAll) continue;
                body.velocity += gravity * body.gravityScale * dt;
                body.lastVelocity = body.velocity;
                body.transform.position += (Vector3)(body.velocity * dt);
                // Only this body moves out of the overlap. The other collider stays put even when
                // it has a dynamic body, unlike Unity, which separates both.
                foreach (var own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                    foreach (var other in colliders.Where(c => !c.isTrigger && Interact(own, c)))
                        PushOut(body, own, other);
            }
            SendContacts(colliders);
        }

        // Puts the pushed side at the contact, and takes the speed into the other away; the
        // default material's friction (0.4) slows the slide by that speed.
        static void PushOut(Rigidbody2D body, Collider2D own, Collider2D other)
        {
            Bounds a = own.bounds, b = other.bounds;
            var overlap = Overlap(a, b);
            if (overlap.x <= 0 || overlap.y <= 0) return;
            var v = body.velocity;
            var p = body.transform.position;
            if (other is EdgeCollider2D)
            {
                float dy = Depth(a, (EdgeCollider2D)other, out _);
                p.y += dy;
                if (v.y * dy < 0) { v.x = Slide(v.x, v.y); v.y = 0; }
            }
            else if (overlap.y <= overlap.x)
            {
                float dir = a.center.y >= b.center.y ? 1 : -1;
                p.y = (dir > 0 ? b.max.y + a.extents.y : b.min.y - a.extents.y) - (a.center.y - p.y);
                if (v.y * dir < 0) { v.x = Slide(v.x, v.y); v.y = 0; }
            }
            else
            {
                float dir = a.center.x >= b.center.x ? 1 : -1;
                p.x = (dir > 0 ? b.max.x + a.extents.x : b.min.x - a.extents.x) - (a.center.x - p.x);
                if (v.x * dir < 0) { v.y = Slide(v.y, v.x); v.x = 0; }
            }
            body.transform.position = p;
            body.velocity = v;
        }

        static float Slide(float along, float into)
        {
            return Mathf.Sign(along) * Mathf.Max(Mathf.Abs(along) - 0.4f * Mathf.Abs(into), 0);
        }

        // How far along y a box must move to leave an edge: up where its centre is above the line;
        // along is the direction of the line there.
        static float Depth(Bounds box, EdgeCollider2D edge, out Vector2 along)
        {
            float push = 0;
            along = Vector2.right;
            var p = edge.World;
            for (int i = 1; i < p.Length; i++)
            {
                Vector2 a = p[i - 1].x < p[i].x ? p[i - 1] : p[i], b = p[i - 1].x < p[i].x ? p[i] : p[i - 1];
                float x0 = Mathf.Max(box.min.x, a.x), x1 = Mathf.Min(box.max.x, b.x);
                if (x0 > x1 || a.x == b.x) continue;
                float y0 = a.y + (b.y - a.y) * (x0 - a.x) / (b.x - a.x), y1 = a.y + (b.y - a.y) * (x1 - a.x) / (b.x - a.x);
                float d = box.center.y >= (y0 + y1) / 2 ? Mathf.Max(Mathf.Max(y0, y1) - box.min.y, 0) : Mathf.Min(Mathf.Min(y0, y1) - box.max.y, 0);
                if (Mathf.Abs(d) > Mathf.Abs(push)) { push = d; along = (b - a).normalized; }
            }
            return push;
        }

        // Where one side is an edge, how far the other's box reaches over its line (zero where it
        // doesn't), and the line's direction there.
        static float Reach(Collider2D a, Collider2D b, out Vector2 along)
        {
            var edge = a as EdgeCollider2D ?? b as EdgeCollider2D;
            along = Vector2.right;
            if (edge == null) return 1;
            var box = (edge == a ? b : a).bounds;
            return Depth(new Bounds(box.center, box.size + Vector3.one * 2 * Touch), edge, out along);
        }

        static void SendContacts(List<Collider2D> colliders)
        {
            var now = new Dictionary<Tuple<Collider2D, Collider2D>, bool>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Kinematic bodies get collision messages here with static colliders and with
                    // each other; by default in Unity those pairs give only trigger messages.
                    if ((a.attachedRigidbody == null && b.attachedRigidbody == null) || !Interact(a, b)) continue;
                    var overlap = Overlap(a.bounds, b.bounds);
                    if (overlap.x >= -Touch && overlap.y >= -Touch && Reach(a, b, out _) != 0) now[Pair(a, b)] = a.isTrigger || b.isTrigger;
                }
            foreach (var pair in contacts.Keys.ToList())
            {
                Collider2D a = pair.Item1, b = pair.Item2;
                if (!now.ContainsKey(pair) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy && Interact(a, b))
                    Message(a, b, contacts[pair], "Exit");
            }
            foreach (var pair in now.Keys)
                Message(pair.Item1, pair.Item2, now[pair], contacts.ContainsKey(pair) ? "Stay" : "Enter");
            contacts = now;
        }

        static void Message(Collider2D a, Collider2D b, bool trigger, string kind)
        {
            Send(a, "On" + (trigger ? "Trigger" : "Collision") + kind + "2D", trigger ? (object)b : Collision(a, b));
            Send(b, "On" + (trigger ? "Trigger" : "Collision") + kind + "2D", trigger ? (object)a : Collision(b, a));
        }

        // To the collider's object, and to its body's object where that is another.
        static void Send(Collider2D self, string message, object arg)
        {
            Engine.Send(self.gameObject, message, arg);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Engine.Send(body.gameObject, message, arg);
        }

        static Collision2D Collision(Collider2D self, Collider2D other)
        {
            Bounds a = self.bounds, b = other.bounds;
            var overlap = Overlap(a, b);
            Vector2 along;
            float depth = Reach(self, other, out along);
            // Towards self: off an edge, square to its line.
            var normal = self is EdgeCollider2D || other is EdgeCollider2D ? new Vector2(-along.y, along.x) * Mathf.Sign(self is EdgeCollider2D ? -depth : depth)
                : overlap.y <= overlap.x ? new Vector2(0, a.center.y >= b.center.y ? 1 : -1) : new Vector2(a.center.x >= b.center.x ? 1 : -1, 0);
            Rigidbody2D selfBody = self.attachedRigidbody, otherBody = other.attachedRigidbody;
            var velocity = (selfBody == null ? Vector2.zero : selfBody.lastVelocity) - (otherBody == null ? Vector2.zero : otherBody.lastVelocity);
            return new Collision2D
            {
                collider = other,
                relativeVelocity = velocity,
                contacts = new[] { new ContactPoint2D { normal = normal } }
            };
        }

        /// <summary>
        /// The default mask of -1 includes the Ignore Raycast layer, which Unity's default mask
        /// leaves out.
        /// </summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = -1)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float fraction;
                if (c is EdgeCollider2D ? Crosses(((EdgeCollider2D)c).World, start, end, out fraction) : Crosses(c.bounds, start, end, out fraction))
                    hits.Add(new RaycastHit2D { collider = c, fraction = fraction });
            }
            return hits.OrderBy(h => h.fraction).ToArray();
        }

        // Slab test of the segment against the box: where it enters, as a fraction of the segment.
        static bool Crosses(Bounds box, Vector2 start, Vector2 end, out float enter)
        {
            enter = 0;
            float exit = 1;
            for (int axis = 0; axis < 2; axis++)
            {
                float s = axis == 0 ? start.x : start.y, d = (axis == 0 ? end.x : end.y) - s;
                float min = box.min[axis], max = box.max[axis];
                if (Mathf.Abs(d) < 1e-6f)
                {
                    if (s < min || s > max) return false;
                    continue;
                }
                float t1 = (min - s) / d, t2 = (max - s) / d;
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            return enter <= exit;
        }

        // Where the segment first meets a line of the points, as a fraction of the segment.
        static bool Crosses(Vector2[] p, Vector2 start, Vector2 end, out float enter)
        {
            enter = float.MaxValue;
            var d = end - start;
            for (int i = 1; i < p.Length; i++)
            {
                Vector2 e = p[i] - p[i - 1], w = p[i - 1] - start;
                float den = d.x * e.y - d.y * e.x, t = (w.x * e.y - w.y * e.x) / den, u = (w.x * d.y - w.y * d.x) / den;
                if (den != 0 && t >= 0 && t <= 1 && u >= 0 && u <= 1) enter = Mathf.Min(enter, t);
            }
            return enter <= 1;
        }
    }
}
