// A plain stand-in for the Unity engine: 2D physics without a solver. Bodies move by their velocity
// and fall, rest (with friction) on edge colliders below them or that cut them, and colliders that touch get the
// enter/exit messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public enum RigidbodyConstraints2D { None = 0, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public float gravityScale = 1;
        /// <summary>FreezeAll: nothing moves the body (but its own transform), it still touches others.</summary>
        public RigidbodyConstraints2D constraints;
        internal Vector2 force;
        public void AddForce(Vector2 f) { force += f; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentsInParent<Rigidbody2D>(true).FirstOrDefault(); } }
        internal Vector2 Center { get { var s = transform.lossyScale; var p = transform.position; return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y); } }
        /// <summary>Distance from a world point to the shape, 0 inside.</summary>
        internal abstract float Distance(Vector2 point);
        /// <summary>The shape's lowest point below the transform's position.</summary>
        internal virtual float Bottom { get { return transform.position.y; } }
        /// <summary>The shape's highest point.</summary>
        internal virtual float Top { get { return transform.position.y; } }
        /// <summary>The smallest world box around the shape.</summary>
        internal abstract (Vector2 min, Vector2 max) Bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal Vector2 Half { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
        internal override float Distance(Vector2 p)
        {
            var c = Center; var h = Half;
            float dx = Math.Max(Math.Abs(p.x - c.x) - h.x, 0), dy = Math.Max(Math.Abs(p.y - c.y) - h.y, 0);
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
        internal override float Bottom { get { return Center.y - Half.y; } }
        internal override float Top { get { return Center.y + Half.y; } }
        internal override (Vector2 min, Vector2 max) Bounds { get { var c = Center; var h = Half; return (c - h, c + h); } }
        internal Vector2[] Corners { get { var c = Center; var h = Half; return new[] { new Vector2(c.x - h.x, c.y - h.y), new Vector2(c.x + h.x, c.y - h.y), new Vector2(c.x + h.x, c.y + h.y), new Vector2(c.x - h.x, c.y + h.y) }; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// Scales by x only, while Unity sizes a circle by the larger of its x and y scales.
        /// </summary>
        internal float WorldRadius { get { return Math.Abs(radius * transform.lossyScale.x); } }
        internal override float Distance(Vector2 p) { return Math.Max(Vector2.Distance(p, Center) - WorldRadius, 0); }
        internal override float Bottom { get { return Center.y - WorldRadius; } }
        internal override float Top { get { return Center.y + WorldRadius; } }
        internal override (Vector2 min, Vector2 max) Bounds { get { var r = new Vector2(WorldRadius, WorldRadius); return (Center - r, Center + r); } }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal Vector2[] World
        {
            get { var s = transform.lossyScale; var p = transform.position; return points.Select(q => new Vector2(p.x + (q.x + offset.x) * s.x, p.y + (q.y + offset.y) * s.y)).ToArray(); }
        }
        /// <summary>The world points, taken once a physics step.</summary>
        internal Vector2[] line;
        internal override (Vector2 min, Vector2 max) Bounds
        {
            get { return (new Vector2(line.Min(q => q.x), line.Min(q => q.y)), new Vector2(line.Max(q => q.x), line.Max(q => q.y))); }
        }
        internal override float Distance(Vector2 p)
        {
            var w = World;
            float best = float.MaxValue;
            for (int i = 0; i + 1 < w.Length; i++) best = Math.Min(best, Physics2D.SegmentDistance(p, w[i], w[i + 1]));
            return best;
        }
        /// <summary>The line's height at world x, or null beyond its ends.</summary>
        internal float? HeightAt(float x)
        {
            var w = line;
            for (int i = 0; i + 1 < w.Length; i++)
            {
                float x0 = Math.Min(w[i].x, w[i + 1].x), x1 = Math.Max(w[i].x, w[i + 1].x);
                if (x < x0 || x > x1) continue;
                return x1 - x0 < 1e-6f ? Math.Max(w[i].y, w[i + 1].y) : w[i].y + (w[i + 1].y - w[i].y) * (x - w[i].x) / (w[i + 1].x - w[i].x);
            }
            return null;
        }
    }

    public struct ContactPoint2D
    {
        public Collider2D collider;
        public Collider2D otherCollider;
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Collider2D otherCollider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public ContactPoint2D[] contacts;
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
    }

    /// <summary>
    /// Step never reads a joint, so connectedBody, motor and distance change nothing here, whereas
    /// Unity's joints hold and drive the bodies.
    /// </summary>
    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class WheelJoint2D : Joint2D
    {
        public JointMotor2D motor;
    }

    public class DistanceJoint2D : Joint2D
    {
        public float distance;
        public Vector2 connectedAnchor;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float ContactOffset = 0.03f, Friction = 0.4f;
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static readonly Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignored.Add((layer1, layer2)); ignored.Add((layer2, layer1)); }
            else { ignored.Remove((layer1, layer2)); ignored.Remove((layer2, layer1)); }
        }

        static bool Ignored(Collider2D a, Collider2D b) { return ignored.Contains((a.gameObject.layer, b.gameObject.layer)); }

        static List<T> Live<T>() where T : Component
        {
            return Engine.SceneComponents().OfType<T>().Where(c => c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)).ToList();
        }

        /// <summary>
        /// Defaults to every layer, while Unity's default mask leaves out the Ignore Raycast layer.
        /// </summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1)
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            return Live<Collider2D>().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0 && c.Distance(point) <= radius).ToArray();
        }

        internal static void Clear() { touching.Clear(); }

        /// <summary>
        /// Unlike Unity's solver, bodies pass through the boxes and circles of other bodies. Only
        /// non-trigger edge colliders stop them, and only by lifting a body that would end up below
        /// the line. That body loses its downward speed and some sideways speed.
        /// </summary>
        internal static void Step(float dt)
        {
            var colliders = Live<Collider2D>();
            var bodyOf = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            var lines = colliders.OfType<EdgeCollider2D>().ToList();
            foreach (var edge in lines)
                edge.line = edge.World;
            var edges = lines.Where(e => !e.isTrigger).ToList();
            foreach (var body in Live<Rigidbody2D>().Where(b => b.constraints != RigidbodyConstraints2D.FreezeAll))
            {
                body.velocity += (gravity * body.gravityScale + body.force / Math.Max(body.mass, 0.0001f)) * dt;
                body.force = Vector2.zero;
                var own = colliders.Where(c => !c.isTrigger && !(c is EdgeCollider2D) && bodyOf[c] == body).ToList();
                var pos = (Vector2)body.transform.position;
                float below = own.Count > 0 ? pos.y - own.Min(c => c.Bottom) : 0, top = own.Count > 0 ? own.Max(c => c.Top) : pos.y;
                var next = pos + body.velocity * dt;
                foreach (var edge in edges.Where(e => bodyOf[e] != body && own.All(c => !Ignored(c, e))))
                {
                    float? ground = edge.HeightAt(next.x), before = edge.HeightAt(pos.x);
                    if (ground == null || before == null || top < before.Value || next.y - below >= ground.Value) continue;
                    next.y = ground.Value + below;
                    float slowed = Math.Max(0, Math.Abs(body.velocity.x) - Friction * -gravity.y * dt);
                    body.velocity = new Vector2(Math.Sign(body.velocity.x) * slowed, Math.Max(body.velocity.y, 0));
                }
                body.transform.position = new Vector3(next.x, next.y, body.transform.position.z);
            }
            Contacts(colliders, bodyOf);
        }

        static void Contacts(List<Collider2D> colliders, Dictionary<Collider2D, Rigidbody2D> bodyOf)
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            var all = colliders.ToArray();
            var bounds = all.Select(c => c.Bounds).ToArray();
            var body = all.Select(c => bodyOf[c]).ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                if (body[i] == null) continue;
                for (int j = 0; j < all.Length; j++)
                {
                    if (i == j || Apart(bounds[i], bounds[j]) || body[i] == body[j] || now.Contains((all[j], all[i])) || Ignored(all[i], all[j])) continue;
                    if (Gap(all[i], all[j]) <= ContactOffset) now.Add((all[i], all[j]));
                }
            }
            // Only Enter and Exit are sent. Unity also sends the Stay messages on each step while
            // two colliders keep touching.
            foreach (var pair in now.Where(p => !touching.ContainsKey(p)).ToList())
            {
                touching[pair] = true;
                Send(pair.Item1, pair.Item2, "Enter");
            }
            foreach (var pair in touching.Keys.Where(p => !now.Contains(p)).ToList())
            {
                touching.Remove(pair);
                if (pair.Item1 && pair.Item2) Send(pair.Item1, pair.Item2, "Exit");
            }
        }

        static void Send(Collider2D a, Collider2D b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                // The contact point is just the receiving collider's center, not the place where
                // the shapes meet as Unity reports it.
                object argument = trigger ? (object)other : new Collision2D
                {
                    collider = other,
                    otherCollider = self,
                    contacts = new[] { new ContactPoint2D { collider = other, otherCollider = self, point = self.Center } }
                };
                var targets = self.gameObject.GetComponents<MonoBehaviour>().ToList();
                var body = self.attachedRigidbody;
                if (body != null && body.gameObject != self.gameObject) targets.AddRange(body.gameObject.GetComponents<MonoBehaviour>());
                foreach (var m in targets)
                    Engine.SendMessage(m, (trigger ? "OnTrigger" : "OnCollision") + phase + "2D", argument);
            }
        }

        static bool Apart((Vector2 min, Vector2 max) a, (Vector2 min, Vector2 max) b)
        {
            return a.min.x > b.max.x + ContactOffset || b.min.x > a.max.x + ContactOffset || a.min.y > b.max.y + ContactOffset || b.min.y > a.max.y + ContactOffset;
        }

        /// <summary>Distance between two shapes, 0 where they overlap (a line's far segments are not measured).</summary>
        static float Gap(Collider2D a, Collider2D b)
        {
            if (a is EdgeCollider2D && b is EdgeCollider2D) return float.MaxValue;
            if (b is EdgeCollider2D) { var t = a; a = b; b = t; }
            if (b is CircleCollider2D circle) return Math.Max(a.Distance(circle.Center) - circle.WorldRadius, 0);
            var box = (BoxCollider2D)b;
            if (a is CircleCollider2D c) return Math.Max(box.Distance(c.Center) - c.WorldRadius, 0);
            if (a is BoxCollider2D other) return BoxGap(box, other);
            var line = ((EdgeCollider2D)a).line;
            var corners = box.Corners;
            float best = float.MaxValue;
            for (int i = 0; i + 1 < line.Length; i++)
            {
                if (Math.Max(line[i].x, line[i + 1].x) < corners[0].x - ContactOffset || Math.Min(line[i].x, line[i + 1].x) > corners[1].x + ContactOffset) continue;
                best = Math.Min(best, Math.Min(box.Distance(line[i]), box.Distance(line[i + 1])));
                for (int k = 0; k < 4; k++)
                {
                    best = Math.Min(best, SegmentDistance(corners[k], line[i], line[i + 1]));
                    if (Cross(line[i], line[i + 1], corners[k], corners[(k + 1) % 4])) return 0;
                }
            }
            return best;
        }

        static float BoxGap(BoxCollider2D a, BoxCollider2D b)
        {
            float dx = Math.Max(Math.Abs(a.Center.x - b.Center.x) - a.Half.x - b.Half.x, 0);
            float dy = Math.Max(Math.Abs(a.Center.y - b.Center.y) - a.Half.y - b.Half.y, 0);
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        internal static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            float len = ab.x * ab.x + ab.y * ab.y;
            float t = len < 1e-9f ? 0 : Mathf.Clamp(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / len, 0, 1);
            return Vector2.Distance(p, a + ab * t);
        }

        static bool Cross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float Side(Vector2 p, Vector2 q, Vector2 r) { return (q.x - p.x) * (r.y - p.y) - (q.y - p.y) * (r.x - p.x); }
            return Side(a, b, c) * Side(a, b, d) < 0 && Side(c, d, a) * Side(c, d, b) < 0;
        }
    }
}
