// Stands in for Unity's 3D physics, kept plain: free rigidbodies take forces and gravity and are
// stopped by static colliders; colliders are boxes for overlap messages and queries; joints only
// hold values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse, Acceleration }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool useGravity = true, isKinematic;
        public Vector3 velocity, angularVelocity;
        internal Vector3 dv, impact;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        // The topmost Rigidbody at or above this one: the free body this one moves with.
        internal Rigidbody Body
        {
            get
            {
                var top = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var r = t.gameObject.GetComponent<Rigidbody>();
                    if (r != null) top = r;
                }
                return top;
            }
        }

        // Forces move a free body as one: its mass is the sum of the rigidbodies it carries. A force
        // on a carried rigidbody acts on that free body (an acceleration weighs the carried mass).
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            var body = Body;
            if (isKinematic || body.isKinematic) return;
            float m = 0;
            foreach (var r in body.GetComponentsInChildren<Rigidbody>()) m += r.mass;
            if (mode != ForceMode.Acceleration) force /= m;
            else if (body != this) force *= mass / m;
            body.dv += mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime;
        }
        // No turning is simulated: the force acts on the body as a whole.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            float dist = Vector3.Distance(position, explosionPosition);
            if (explosionRadius > 0 && dist > explosionRadius) return;
            AddForce((position - explosionPosition).normalized * (explosionRadius > 0 ? explosionForce * (1 - dist / explosionRadius) : explosionForce));
        }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public Vector3 ClosestPoint(Vector3 p) => new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        internal bool Overlap(Bounds b, float skin) =>
            Math.Abs(center.x - b.center.x) < extents.x + b.extents.x + skin &&
            Math.Abs(center.y - b.center.y) < extents.y + b.extents.y + skin &&
            Math.Abs(center.z - b.center.z) < extents.z + b.extents.z + skin;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;
        // World box: the local box scaled, turned and placed by the transform.
        public Bounds bounds
        {
            get
            {
                var t = transform;
                var e = Vector3.Scale(LocalSize, t.lossyScale) * 0.5f;
                var q = t.rotation;
                Vector3 ax = q * new Vector3(e.x, 0, 0), ay = q * new Vector3(0, e.y, 0), az = q * new Vector3(0, 0, e.z);
                return new Bounds { center = t.TransformPoint(LocalCenter),
                    extents = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z)) };
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public struct LayerMask
    {
        int mask;
        public int value => mask;
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~4; // all but the Ignore Raycast layer
        /// <summary>
        /// Unity lets scripts set Physics.gravity, but here it is a read-only value that nothing
        /// can change.
        /// </summary>
        public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float Skin = 0.01f, Friction = 1;
        static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        internal static void Clear()
        {
            ignored.Clear(); touching.Clear();
        }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        class Entry { public Collider c; public Rigidbody rb, body; }

        internal static void Simulate(float dt)
        {
            var live = new List<Entry>();
            foreach (var c in Engine.colliders)
                if (c.Live) { var rb = c.attachedRigidbody; live.Add(new Entry { c = c, rb = rb, body = rb != null ? rb.Body : null }); }
            foreach (var rb in Engine.bodies.ToArray())
            {
                if (rb.destroyed || !rb.gameObject.activeInHierarchy || rb.isKinematic || rb.Body != rb) { rb.dv = Vector3.zero; rb.impact = rb.velocity; continue; }
                var v = rb.velocity + rb.dv;
                rb.dv = Vector3.zero;
                if (rb.useGravity) v += gravity * dt;
                // Only the position is integrated: angularVelocity is never applied, so bodies
                // never turn, unlike Unity, which rotates a rigidbody by its angular velocity.
                rb.velocity = rb.impact = v;
                rb.transform.position += v * dt;
                Rest(rb, v * dt, live, dt);
            }
            Contacts(live);
        }

        // Pushes a free body's own colliders out of the static colliders they went into: back the way
        // they came (else along the least overlap), dropping the speed into them. A body lying on
        // one slows to rest.
        static void Rest(Rigidbody rb, Vector3 move, List<Entry> live, float dt)
        {
            bool lying = false;
            for (int pass = 0, pushed = 1; pass < 3 && pushed > 0; pass++)
            {
                pushed = 0;
                foreach (var e in live)
                {
                    if (e.rb != rb || e.c.isTrigger) continue;
                    foreach (var s in live)
                    {
                        // Only colliders without a rigidbody push a free body out, so two moving
                        // bodies pass through each other, unlike Unity, where rigidbodies also
                        // collide with one another.
                        if (s.rb != null || s.c.isTrigger || ignored.Contains((e.c, s.c))) continue;
                        Bounds b = e.c.bounds, g = s.c.bounds;
                        if (!b.Overlap(g, 0)) continue;
                        Vector3 was = b.center - move;
                        // Overlap is only ever resolved along x or y, never along z, unlike Unity,
                        // which separates bodies along any direction.
                        float ox = Math.Min(b.max.x - g.min.x, g.max.x - b.min.x), oy = Math.Min(b.max.y - g.min.y, g.max.y - b.min.y);
                        bool clearX = Math.Abs(was.x - g.center.x) >= b.extents.x + g.extents.x - Skin;
                        bool clearY = Math.Abs(was.y - g.center.y) >= b.extents.y + g.extents.y - Skin;
                        var push = clearY || !clearX && oy <= ox
                            ? new Vector3(0, was.y > g.center.y ? oy : -oy, 0)
                            : new Vector3(was.x > g.center.x ? ox : -ox, 0, 0);
                        rb.transform.position += push;
                        move += push;
                        var v = rb.velocity;
                        if (push.x * v.x < 0) v.x = 0;
                        if (push.y * v.y < 0) v.y = 0;
                        rb.velocity = v;
                        lying |= push.y > 0;
                        pushed++;
                    }
                }
            }
            if (!lying) return;
            var f = rb.velocity;
            f.x = Math.Sign(f.x) * Math.Max(0, Math.Abs(f.x) - Friction * -gravity.y * dt);
            rb.velocity = f;
        }

        static void Contacts(List<Entry> live)
        {
            var now = new Dictionary<(Collider, Collider), bool>();
            var boxes = new Bounds[live.Count];
            for (int i = 0; i < live.Count; i++) boxes[i] = live[i].c.bounds;
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Entry a = live[i], b = live[j];
                    if (a.rb == null && b.rb == null || a.body != null && a.body == b.body || ignored.Contains((a.c, b.c))) continue;
                    bool trig = a.c.isTrigger || b.c.isTrigger;
                    if (!trig && !(a.body != null && !a.body.isKinematic || b.body != null && !b.body.isKinematic)) continue;
                    if (boxes[i].Overlap(boxes[j], Skin)) now[(a.c, b.c)] = trig;
                }
            var before = touching;
            touching = now;
            foreach (var kv in now) Tell(kv.Key.Item1, kv.Key.Item2, kv.Value, before.ContainsKey(kv.Key) ? "Stay" : "Enter");
            foreach (var kv in before)
                if (!now.ContainsKey(kv.Key) && kv.Key.Item1.Live && kv.Key.Item2.Live) Tell(kv.Key.Item1, kv.Key.Item2, kv.Value, "Exit");
        }

        static void Tell(Collider a, Collider b, bool trig, string phase)
        {
            if (trig) { Send(a, "OnTrigger" + phase, b); Send(b, "OnTrigger" + phase, a); return; }
            Send(a, "OnCollision" + phase, Hit(a, b));
            Send(b, "OnCollision" + phase, Hit(b, a));
        }

        static Collision Hit(Collider self, Collider other)
        {
            Bounds p = self.bounds, q = other.bounds;
            Vector3 lo = Max(p.min, q.min), hi = Min(p.max, q.max);
            Rigidbody r1 = self.attachedRigidbody, r2 = other.attachedRigidbody;
            Vector3 v1 = r1 != null ? r1.Body.impact : Vector3.zero, v2 = r2 != null ? r2.Body.impact : Vector3.zero;
            // Each collision carries a single contact point at the centre of the two bounds'
            // overlap, where Unity reports the real contact points.
            return new Collision { collider = other, rigidbody = r2, relativeVelocity = v1 - v2,
                contacts = new[] { new ContactPoint { point = (lo + hi) * 0.5f } } };
        }
        static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));

        // To the collider's GameObject and to its rigidbody's GameObject when that is another one.
        static void Send(Collider self, string msg, object arg)
        {
            if (self.destroyed) return;
            var rb = self.attachedRigidbody;
            foreach (var c in self.gameObject.comps.ToArray()) Engine.Send(c, msg, arg);
            if (rb != null && rb.gameObject != self.gameObject)
                foreach (var c in rb.gameObject.comps.ToArray()) Engine.Send(c, msg, arg);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = default(RaycastHit);
            foreach (var h in all) if (hitInfo.collider == null || h.distance < hitInfo.distance) hitInfo = h;
            return hitInfo.collider != null;
        }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) =>
            Raycast(new Ray(start, end - start), out _, (end - start).magnitude, layerMask);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) =>
            RaycastAll(new Ray(origin, direction), maxDistance, DefaultRaycastLayers);

        // Hits every enabled box the ray enters within maxDistance; boxes it starts inside are missed.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Engine.colliders)
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // The ray is tested against the world-aligned bounds. A turned box is therefore
                // hit wherever its axis-aligned bounds lie, unlike Unity, which tests the turned
                // box itself.
                var b = c.bounds;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                    float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                    float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z;
                    float hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                    if (Math.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
                    tmin = Math.Max(tmin, t1);
                    tmax = Math.Min(tmax, t2);
                    miss = tmin > tmax;
                }
                if (miss || tmin < 0 || tmin > maxDistance) continue;
                hits.Add(new RaycastHit { point = ray.origin + ray.direction * tmin, distance = tmin, collider = c });
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var list = new List<Collider>();
            foreach (var c in Engine.colliders)
                if (c.Live && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
                    list.Add(c);
            return list.ToArray();
        }
    }

    public struct JointLimits
    {
        public float min, max;
    }

    // Joints are not simulated: they hold what is set on them.
    public class Joint : Component
    {
        public Rigidbody connectedBody;
    }
    public class HingeJoint : Joint
    {
        public bool useLimits;
        public JointLimits limits;
    }
    public class FixedJoint : Joint { }
}
