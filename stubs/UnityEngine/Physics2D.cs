// Stand-in for the game engine's 2D physics: Rigidbody2D moved by its velocity each fixed step (no gravity),
// box and circle colliders as axis-aligned shapes, overlap and ray queries, the layer collision matrix,
// trigger and collision messages, and dynamic bodies pushed out of static solid colliders. No solver.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        [SerializeField] private Vector2 m_Velocity;
        public bool isKinematic;

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        internal Vector2 Center
        {
            get { return transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, offset); }
        }

        /// <summary>Half size of the axis-aligned box this collider takes up.</summary>
        internal abstract Vector2 HalfSize { get; }

        internal virtual bool IsCircle { get { return false; } }

        internal float Radius { get { return HalfSize.x; } }

        public Bounds bounds { get { return new Bounds(Center, (Vector3)(HalfSize * 2f)); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 HalfSize
        {
            get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) * 0.5f; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool IsCircle { get { return true; } }

        internal override Vector2 HalfSize
        {
            get { var s = transform.lossyScale; float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); return new Vector2(r, r); }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Transform transform { get { return collider?.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        static readonly int[] masks = new int[32];

        /// <summary>Whether overlap and ray queries find trigger colliders (the project setting "Queries Hit Triggers").</summary>
        public static bool queriesHitTriggers = true;
        static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        static Physics2D() { ResetState(); }

        internal static void ResetState()
        {
            for (int i = 0; i < 32; i++) masks[i] = ~0;
            queriesHitTriggers = true;
            ResetContacts();
        }

        internal static void ResetContacts() { contacts = new Dictionary<(Collider2D, Collider2D), bool>(); }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                masks[layer1] &= ~(1 << layer2);
                masks[layer2] &= ~(1 << layer1);
            }
            else
            {
                masks[layer1] |= 1 << layer2;
                masks[layer2] |= 1 << layer1;
            }
        }

        public static int GetLayerCollisionMask(int layer) { return masks[layer]; }

        static bool LayersCollide(int a, int b) { return (masks[a] & (1 << b)) != 0; }

        static List<Collider2D> AllColliders() { return EngineLoop.Live<Collider2D>().FindAll(c => c.enabled); }

        /// <summary>The colliders a query sees: on the mask's layers, and triggers only if queries hit them.</summary>
        static IEnumerable<Collider2D> Queried(int layerMask)
        {
            return AllColliders().FindAll(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger));
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = ~0)
        {
            var all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = ~0)
        {
            var found = new List<Collider2D>();
            foreach (var c in Queried(layerMask))
                if (CircleOverlaps(point, radius, c)) found.Add(c);
            return found.ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~0)
        {
            var dir = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (var c in Queried(layerMask))
            {
                if (!RayHits(origin, dir, c, out float t, out Vector2 normal) || t > distance || t >= bestT) continue;
                bestT = t;
                best = new RaycastHit2D { collider = c, distance = t, normal = normal };
            }
            return best;
        }

        static bool CircleOverlaps(Vector2 p, float r, Collider2D c)
        {
            if (c.IsCircle) return (c.Center - p).magnitude < r + c.Radius;
            var center = c.Center;
            var h = c.HalfSize;
            var closest = new Vector2(Mathf.Clamp(p.x, center.x - h.x, center.x + h.x), Mathf.Clamp(p.y, center.y - h.y, center.y + h.y));
            return (closest - p).magnitude < r;
        }

        static bool RayHits(Vector2 o, Vector2 d, Collider2D c, out float t, out Vector2 normal)
        {
            var center = c.Center;
            normal = Vector2.zero;
            t = 0;
            if (c.IsCircle)
            {
                var m = o - center;
                float r = c.Radius;
                float cc = Vector2.Dot(m, m) - r * r;
                // A ray that starts inside a collider always hits at distance 0, with a normal
                // against the ray. Unity does this only while Physics2D.queriesStartInColliders is
                // on; this stub has no such setting.
                if (cc <= 0) { normal = -d; return true; }
                float b = Vector2.Dot(m, d);
                float disc = b * b - cc;
                if (b > 0 || disc < 0) return false;
                t = -b - (float)Math.Sqrt(disc);
                normal = (o + d * t - center).normalized;
                return true;
            }
            var h = c.HalfSize;
            var min = center - h;
            var max = center + h;
            if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y) { normal = -d; return true; }
            float tMin = 0, tMax = float.PositiveInfinity;
            Vector2 n = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (Math.Abs(da) < 1e-8f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                float sign = -1;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; sign = 1; }
                if (t1 > tMin)
                {
                    tMin = t1;
                    n = axis == 0 ? new Vector2(sign, 0) : new Vector2(0, sign);
                }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            t = tMin;
            normal = n;
            return true;
        }

        /// <summary>How far and which way a must move to stop overlapping b; false when they do not overlap.</summary>
        static bool Separation(Collider2D a, Collider2D b, out Vector2 push)
        {
            push = Vector2.zero;
            var ca = a.Center;
            var cb = b.Center;
            if (a.IsCircle && b.IsCircle)
            {
                var diff = ca - cb;
                float depth = a.Radius + b.Radius - diff.magnitude;
                if (depth <= 0) return false;
                push = (diff.magnitude > 1e-5f ? diff.normalized : Vector2.up) * depth;
                return true;
            }
            if (a.IsCircle || b.IsCircle)
            {
                var circle = a.IsCircle ? a : b;
                var box = a.IsCircle ? b : a;
                var p = circle.Center;
                var bc = box.Center;
                var h = box.HalfSize;
                var closest = new Vector2(Mathf.Clamp(p.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(p.y, bc.y - h.y, bc.y + h.y));
                var diff = p - closest;
                Vector2 circleOut;
                if (diff.magnitude > 1e-5f)
                {
                    float depth = circle.Radius - diff.magnitude;
                    if (depth <= 0) return false;
                    circleOut = diff.normalized * depth;
                }
                else
                {
                    circleOut = BoxPush(p, bc, h, circle.Radius);
                }
                push = a.IsCircle ? circleOut : -circleOut;
                return true;
            }
            var ha = a.HalfSize;
            var hb = b.HalfSize;
            float ox = ha.x + hb.x - Math.Abs(ca.x - cb.x);
            float oy = ha.y + hb.y - Math.Abs(ca.y - cb.y);
            if (ox <= 0 || oy <= 0) return false;
            push = ox < oy ? new Vector2(ca.x >= cb.x ? ox : -ox, 0) : new Vector2(0, ca.y >= cb.y ? oy : -oy);
            return true;
        }

        static Vector2 BoxPush(Vector2 p, Vector2 bc, Vector2 h, float extra)
        {
            float left = p.x - (bc.x - h.x), right = bc.x + h.x - p.x, down = p.y - (bc.y - h.y), up = bc.y + h.y - p.y;
            float m = Math.Min(Math.Min(left, right), Math.Min(down, up));
            if (m == left) return new Vector2(-(left + extra), 0);
            if (m == right) return new Vector2(right + extra, 0);
            if (m == down) return new Vector2(0, -(down + extra));
            return new Vector2(0, up + extra);
        }

        internal static void Step(float dt)
        {
            foreach (var rb in EngineLoop.Live<Rigidbody2D>())
                if (rb.velocity.sqrMagnitude > 0) rb.position = rb.position + rb.velocity * dt;

            var all = AllColliders();
            var bodyOf = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (var c in all) bodyOf[c] = c.attachedRigidbody;

            var normals = new Dictionary<(Collider2D, Collider2D), Vector2>();
            foreach (var a in all)
            {
                var rb = bodyOf[a];
                if (rb == null || rb.isKinematic || a.isTrigger) continue;
                foreach (var b in all)
                {
                    if (bodyOf[b] != null || b.isTrigger || !LayersCollide(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (!Separation(a, b, out var push)) continue;
                    rb.position = rb.position + push;
                    normals[(a, b)] = push.normalized;
                }
            }

            var current = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    var a = all[i];
                    var b = all[j];
                    var ra = bodyOf[a];
                    var rbB = bodyOf[b];
                    // A kinematic body against a collider with no body passes this test and gets
                    // collision messages. Unity by default reports no contacts for a kinematic and
                    // static pair unless the body's useFullKinematicContacts is on.
                    if (ra == null && rbB == null) continue;
                    if (ra != null && ReferenceEquals(ra, rbB)) continue;
                    if (!LayersCollide(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (!Overlaps(a, b, normals)) continue;
                    current[(a, b)] = a.isTrigger || b.isTrigger;
                }
            }

            var previous = contacts;
            contacts = current;
            foreach (var pair in current)
            {
                bool stay = previous.ContainsKey(pair.Key);
                var (a, b) = pair.Key;
                if (pair.Value)
                {
                    string message = stay ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    Send(a, message, b);
                    Send(b, message, a);
                }
                else
                {
                    string message = stay ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                    var n = Normal(a, b, normals);
                    Send(a, message, new Collision2D { collider = b, contacts = new[] { new ContactPoint2D { normal = n } } });
                    Send(b, message, new Collision2D { collider = a, contacts = new[] { new ContactPoint2D { normal = -n } } });
                }
            }
            foreach (var pair in previous)
            {
                // Only trigger pairs get an exit message. Unity also sends OnCollisionExit2D when
                // a collision contact ends, which this stub never sends.
                if (current.ContainsKey(pair.Key) || !pair.Value) continue;
                var (a, b) = pair.Key;
                if (a.destroyed || b.destroyed) continue;
                Send(a, "OnTriggerExit2D", b);
                Send(b, "OnTriggerExit2D", a);
            }
        }

        static bool Overlaps(Collider2D a, Collider2D b, Dictionary<(Collider2D, Collider2D), Vector2> resolved)
        {
            if (resolved.ContainsKey((a, b)) || resolved.ContainsKey((b, a))) return true;
            return Separation(a, b, out _);
        }

        /// <summary>The contact normal as seen by a: pointing from b towards a.</summary>
        static Vector2 Normal(Collider2D a, Collider2D b, Dictionary<(Collider2D, Collider2D), Vector2> resolved)
        {
            if (resolved.TryGetValue((a, b), out var n)) return n;
            if (resolved.TryGetValue((b, a), out n)) return -n;
            return Separation(a, b, out var push) ? push.normalized : (a.Center - b.Center).normalized;
        }

        static void Send(Collider2D target, string message, object arg)
        {
            if (target.destroyed) return;
            var receivers = new List<GameObject> { target.gameObject };
            var rb = target.attachedRigidbody;
            if (rb != null && rb.gameObject != target.gameObject) receivers.Add(rb.gameObject);
            foreach (var go in receivers)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) EngineLoop.Call(mb, message, arg);
        }
    }
}
