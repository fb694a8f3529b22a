// Stand-in for UnityEngine.Physics (with RaycastHit, Collision, ContactPoint, QueryTriggerInteraction): rays, sphere
// casts and overlaps are tested against the world bounds of live colliders (nearest first, layer masks and triggers
// respected, colliders a cast starts inside are not hit). Each fixed step moves the rigidbodies, joints and navigation
// agents, then sends OnTrigger/OnCollision Enter, Stay and Exit to both sides of each pair of colliders whose bounds
// meet, when one side has a rigidbody or a character controller (a collision needs a non-kinematic rigidbody).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;
        const float Skin = 0.001f;
        internal const float ContactOffset = 0.01f;
        const float Far = float.PositiveInfinity;
        const QueryTriggerInteraction Global = QueryTriggerInteraction.UseGlobal;
        static readonly int noCollision = LayerMask.NameToLayer("NoCollision");
        static readonly HashSet<long> ignored = new HashSet<long>();
        static readonly List<Component> parts = new List<Component>();
        static Dictionary<long, Pair> touching = new Dictionary<long, Pair>();

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        class Pair { public Collider a, b; public Rigidbody ra, rb; public Bounds boxA, boxB; public bool trigger; }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Far, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Far, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
        {
            return First(Query(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Far, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        /// <summary>
        /// Hits come back sorted nearest first here, whereas Unity's RaycastAll gives them in no
        /// set order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Far, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
        {
            return Query(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Far, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
        {
            return Query(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Far, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
        {
            return First(Query(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Far, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
        {
            return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        /// <summary>
        /// Colliders the sphere already overlaps at the start are left out here; Unity's
        /// SphereCastAll includes them with distance zero, point zero and the normal set against
        /// the sweep direction.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Far, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
        {
            return Query(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
        {
            return Colliders().Where(c => Accept(c, layerMask, queryTriggerInteraction) && c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
        }

        // The project's layer collision matrix, which the host sets as the project's settings do.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignoredLayers.Add(1 << layer1 | 1 << layer2); else ignoredLayers.Remove(1 << layer1 | 1 << layer2);
        }
        static readonly HashSet<int> ignoredLayers = new HashSet<int>();

        static long Key(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? x << 32 | y : y << 32 | x;
        }
        // The project's layer named NoCollision meets nothing.
        static bool Meet(Collider a, Collider b)
        {
            return a.gameObject.layer != noCollision && b.gameObject.layer != noCollision && !ignoredLayers.Contains(1 << a.gameObject.layer | 1 << b.gameObject.layer)
                && (ignored.Count == 0 || !ignored.Contains(Key(a, b)));
        }
        /// <summary>
        /// UseGlobal acts as Collide here because this stub has no queriesHitTriggers setting, so
        /// it matches Unity only while that setting keeps its default of true.
        /// </summary>
        static bool Accept(Collider c, int mask, QueryTriggerInteraction q)
        {
            return (mask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore);
        }
        // The physics components register when made; the live ones are those on active objects.
        internal static void Register(Component part) { parts.Add(part); }
        static List<T> Live<T>() where T : Component
        {
            return parts.OfType<T>().Where(p => !p.destroyed && p.gameObject != null && p.gameObject.activeInHierarchy).ToList();
        }
        static IEnumerable<Collider> Colliders() { return Live<Collider>().Where(c => c.enabled); }
        static bool First(RaycastHit[] hits, out RaycastHit hit) { hit = hits.FirstOrDefault(); return hits.Length > 0; }
        internal static Bounds Grow(Bounds b) { b.Expand(2f * ContactOffset); return b; }
        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 d = a.center - b.center, e = a.extents + b.extents;
            return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y && Mathf.Abs(d.z) <= e.z;
        }
        static int Depth(Transform t) { int d = 0; for (; t.parent != null; t = t.parent) d++; return d; }

        // A ray (radius 0) or sphere cast, nearest hit first; a ray's hit on a mesh collider names the triangle it crosses.
        static RaycastHit[] Query(Vector3 origin, Vector3 direction, float radius, float maxDistance, int mask, QueryTriggerInteraction q)
        {
            Vector3 dir = direction.normalized;
            var set = Colliders().Where(c => Accept(c, mask, q)).Select(c => new KeyValuePair<Collider, Bounds>(c, c.bounds));
            RaycastHit[] hits = Cast(set, origin, dir, maxDistance, Vector3.one * radius).OrderBy(h => h.distance).ToArray();
            // The point and distance lie on the collider's world box, while triangleIndex names
            // the nearest triangle the whole ray crosses. That triangle may sit beyond the
            // reported point, or the index may be -1 while a hit is still reported; in Unity both
            // come from the same surface hit.
            if (radius == 0f)
                for (int i = 0; i < hits.Length; i++)
                    if (hits[i].collider is MeshCollider mc) hits[i].triangleIndex = Triangle(mc, origin, dir);
            return hits;
        }

        // A box of half-size grow moved from origin along dir (a unit vector): the colliders whose bounds it enters.
        static IEnumerable<RaycastHit> Cast(IEnumerable<KeyValuePair<Collider, Bounds>> set, Vector3 origin, Vector3 dir, float maxDistance, Vector3 grow)
        {
            foreach (var pair in set)
            {
                Bounds b = pair.Value;
                b.extents += grow;
                if (Slab(origin, dir, b, out float t, out Vector3 n) && t <= maxDistance)
                    yield return new RaycastHit { point = origin + dir * t - Vector3.Scale(n, grow), normal = n, distance = t, collider = pair.Key, triangleIndex = -1 };
            }
        }

        // Ray against box: the entry distance and the face normal there; a ray starting inside does not hit.
        static bool Slab(Vector3 o, Vector3 d, Bounds b, out float tmin, out Vector3 normal)
        {
            tmin = float.NegativeInfinity;
            float tmax = float.PositiveInfinity;
            int axis = -1;
            Vector3 c = b.center, e = b.extents;
            bool hit = Axis(0, o.x, d.x, c.x, e.x, ref tmin, ref tmax, ref axis) && Axis(1, o.y, d.y, c.y, e.y, ref tmin, ref tmax, ref axis)
                && Axis(2, o.z, d.z, c.z, e.z, ref tmin, ref tmax, ref axis) && tmin <= tmax && tmin >= 0f;
            normal = Vector3.zero;
            if (hit) normal[axis] = d[axis] > 0f ? -1f : 1f;
            return hit;
        }

        static bool Axis(int i, float o, float d, float c, float e, ref float tmin, ref float tmax, ref int axis)
        {
            if (d > -1e-8f && d < 1e-8f) return o >= c - e && o <= c + e;
            float t0 = (c - e - o) / d, t1 = (c + e - o) / d;
            if (t0 > t1) { float s = t0; t0 = t1; t1 = s; }
            if (t0 > tmin) { tmin = t0; axis = i; }
            if (t1 < tmax) tmax = t1;
            return true;
        }

        static int Triangle(MeshCollider mc, Vector3 origin, Vector3 dir)
        {
            Mesh mesh = mc.sharedMesh;
            if (mesh == null) return -1;
            Vector3[] v = mesh.vertices;
            int[] tri = mesh.triangles;
            Vector3 o = mc.transform.InverseTransformPoint(origin), d = mc.transform.InverseTransformVector(dir);
            int best = -1;
            float nearest = float.PositiveInfinity;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a, p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (Mathf.Abs(det) < 1e-9f) continue;
                Vector3 s = o - a, q = Vector3.Cross(s, e1);
                float u = Vector3.Dot(s, p) / det, w = Vector3.Dot(d, q) / det, t = Vector3.Dot(e2, q) / det;
                if (u >= 0f && w >= 0f && u + w <= 1f && t >= 0f && t < nearest) { nearest = t; best = i / 3; }
            }
            return best;
        }

        // Moves a box by motion: it goes no further into a blocker it reaches into, stops just short of the first blocker it
        // would enter and slides along it, three times at most; returns the distance moved and adds the blockers met to hits.
        internal static Vector3 Sweep(Bounds box, Vector3 motion, System.Func<Bounds, List<KeyValuePair<Collider, Bounds>>> blockersNear, List<RaycastHit> hits)
        {
            Bounds reach = box;
            reach.Encapsulate(new Bounds(box.center + motion, box.size));
            reach.Expand(2f * Skin);
            var blockers = blockersNear(reach);
            Vector3 moved = Vector3.zero;
            foreach (var p in blockers) // one it already reaches into (a turn grew it there): no further in along the shortest way out
            {
                Vector3 d = box.center - p.Value.center, depth = box.extents + p.Value.extents - Vector3.Max(d, -d), n = Vector3.zero;
                int axis = depth.x <= depth.y && depth.x <= depth.z ? 0 : depth.y <= depth.z ? 1 : 2;
                n[axis] = d[axis] >= 0f ? 1f : -1f;
                if (!Overlap(box, p.Value) || Vector3.Dot(motion, n) >= 0f) continue;
                motion -= n * Vector3.Dot(motion, n);
                hits.Add(new RaycastHit { point = box.center - Vector3.Scale(n, box.extents), normal = n, collider = p.Key, triangleIndex = -1 });
            }
            for (int i = 0; i < 3; i++)
            {
                float distance = motion.magnitude;
                if (distance < 1e-6f) break;
                Vector3 dir = motion / distance;
                RaycastHit hit = Cast(blockers, box.center + moved, dir, distance, box.extents).OrderBy(h => h.distance).FirstOrDefault();
                if (hit.collider == null) { moved += motion; break; }
                moved += dir * hit.distance + hit.normal * Skin;
                motion -= dir * hit.distance;
                motion -= hit.normal * Vector3.Dot(motion, hit.normal);
                hits.Add(hit);
            }
            return moved;
        }

        // What can stop a moving thing: solid colliders without a rigidbody or with a kinematic one.
        internal static List<KeyValuePair<Collider, Bounds>> Solid(IEnumerable<KeyValuePair<Collider, Bounds>> set, System.Func<Collider, Rigidbody> bodyOf)
        {
            return set.Where(p =>
            {
                Rigidbody rb = bodyOf(p.Key);
                return !p.Key.isTrigger && (rb == null || rb.isKinematic && rb.detectCollisions);
            }).ToList();
        }
        // Those of them within reach that meet all the colliders of the moving thing.
        internal static List<KeyValuePair<Collider, Bounds>> Blockers(List<KeyValuePair<Collider, Bounds>> solid, List<Collider> own, Bounds reach)
        {
            var list = new List<KeyValuePair<Collider, Bounds>>();
            foreach (var p in solid)
                if (Overlap(p.Value, reach) && !own.Contains(p.Key) && own.All(o => Meet(o, p.Key))) list.Add(p);
            return list;
        }

        internal static List<KeyValuePair<Collider, Bounds>> LiveBounds() { return Colliders().Select(c => new KeyValuePair<Collider, Bounds>(c, c.bounds)).ToList(); }

        // One fixed step of the world.
        internal static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            parts.RemoveAll(p => p.destroyed);
            List<Collider> all = Colliders().ToList();
            var body = all.ToDictionary(c => c, c => c.attachedRigidbody);
            var start = all.ToDictionary(c => c, c => c.bounds);
            var solid = Solid(start, c => body[c]);
            var own = all.Where(c => body[c] != null && !c.isTrigger).ToLookup(c => body[c]);
            foreach (ConstantForce f in Live<ConstantForce>())
            {
                Rigidbody rb = f.GetComponent<Rigidbody>();
                if (f.enabled && rb != null) rb.AddForce(f.force);
            }
            List<Rigidbody> bodies = Live<Rigidbody>().OrderBy(r => Depth(r.transform)).ToList();
            var poses = new List<KeyValuePair<Vector3, Quaternion>>();
            foreach (Rigidbody rb in bodies)
            {
                List<Collider> mine = own[rb].ToList();
                Bounds? box = null;
                foreach (Collider c in mine)
                {
                    Bounds b = start[c];
                    if (box.HasValue) b.Encapsulate(box.Value);
                    box = b;
                }
                rb.Step(dt, rb.transform.position, rb.transform.rotation, box, reach => Blockers(solid, mine, reach), out Vector3 p, out Quaternion q);
                poses.Add(new KeyValuePair<Vector3, Quaternion>(p, q));
            }
            for (int i = 0; i < bodies.Count; i++)
                if (!bodies[i].isKinematic) bodies[i].transform.SetPositionAndRotation(poses[i].Key, poses[i].Value);
            foreach (Joint j in Live<Joint>().OrderBy(j => Depth(j.transform))) j.Hold();
            foreach (AI.NavMeshAgent a in Live<AI.NavMeshAgent>()) a.Walk(dt);
            Touch(all.Where(c => c.Live).Select(c =>
            {
                Rigidbody rb = body[c];
                Bounds b = c.bounds;
                if (rb != null && !rb.isKinematic) b.Encapsulate(start[c]);
                bool mover = rb != null || c is CharacterController;
                return (c, rb, mover ? Grow(b) : b, mover);
            }).ToList());
        }

        static void Touch(List<(Collider c, Rigidbody rb, Bounds box, bool mover)> shapes)
        {
            var now = new Dictionary<long, Pair>();
            shapes.Sort((p, q) => p.box.min.x.CompareTo(q.box.min.x));
            for (int i = 0; i < shapes.Count; i++)
            {
                var a = shapes[i];
                float end = a.box.max.x;
                for (int j = i + 1; j < shapes.Count && shapes[j].box.min.x <= end; j++)
                {
                    var b = shapes[j];
                    if ((!a.mover && !b.mover) || !Overlap(a.box, b.box) || a.c.gameObject == b.c.gameObject || (a.rb != null && a.rb == b.rb)) continue;
                    if ((a.rb != null && !a.rb.detectCollisions) || (b.rb != null && !b.rb.detectCollisions) || !Meet(a.c, b.c)) continue;
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    if (!trigger && !(a.rb != null && !a.rb.isKinematic) && !(b.rb != null && !b.rb.isKinematic)) continue;
                    now[Key(a.c, b.c)] = new Pair { a = a.c, b = b.c, ra = a.rb, rb = b.rb, boxA = a.box, boxB = b.box, trigger = trigger };
                }
            }
            Dictionary<long, Pair> before = touching;
            touching = now;
            foreach (var e in now) Notify(e.Value, before.TryGetValue(e.Key, out Pair old) && old.trigger == e.Value.trigger ? "Stay" : "Enter");
            foreach (var e in before)
                if (!now.ContainsKey(e.Key) && e.Value.a.Live && e.Value.b.Live) Notify(e.Value, "Exit");
        }

        static void Notify(Pair p, string phase)
        {
            if (p.trigger)
            {
                Tell(p.a, p.ra, "OnTrigger" + phase, p.b);
                Tell(p.b, p.rb, "OnTrigger" + phase, p.a);
                return;
            }
            bool exit = phase == "Exit";
            Tell(p.a, p.ra, "OnCollision" + phase, Describe(p.a, p.ra, p.boxA, p.b, p.rb, p.boxB, exit));
            Tell(p.b, p.rb, "OnCollision" + phase, Describe(p.b, p.rb, p.boxB, p.a, p.ra, p.boxA, exit));
        }

        static void Tell(Collider self, Rigidbody body, string message, object arg)
        {
            Engine.Send(self.gameObject, message, arg);
            if (body != null && body.gameObject != self.gameObject) Engine.Send(body.gameObject, message, arg);
        }

        static Vector3 Velocity(Collider c, Rigidbody rb)
        {
            if (rb != null) return rb.impactVelocity;
            return c is CharacterController cc ? cc.velocity : Vector3.zero;
        }

        // What self meets: the other's velocity relative to its own, and (except on exit) where they touch, with the
        // normal pointing from the other towards self.
        static Collision Describe(Collider self, Rigidbody selfBody, Bounds selfBox, Collider other, Rigidbody otherBody, Bounds otherBox, bool exit)
        {
            var c = new Collision(other, otherBody, Velocity(other, otherBody) - Velocity(self, selfBody));
            if (exit) return c;
            if (selfBody != null)
                foreach (RaycastHit h in selfBody.stepHits)
                    if (h.collider == other) { c.contacts = new[] { new ContactPoint { point = h.point, normal = h.normal } }; return c; }
            if (otherBody != null)
                foreach (RaycastHit h in otherBody.stepHits)
                    if (h.collider == self) { c.contacts = new[] { new ContactPoint { point = h.point, normal = -h.normal } }; return c; }
            Vector3 lo = Vector3.Max(selfBox.min, otherBox.min), hi = Vector3.Min(selfBox.max, otherBox.max), size = hi - lo, normal = Vector3.zero;
            int axis = size.x <= size.y && size.x <= size.z ? 0 : size.y <= size.z ? 1 : 2;
            normal[axis] = selfBox.center[axis] >= otherBox.center[axis] ? 1f : -1f;
            c.contacts = new[] { new ContactPoint { point = (lo + hi) * 0.5f, normal = normal } };
            return c;
        }
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public int triangleIndex;
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                Rigidbody rb = collider.attachedRigidbody;
                return rb != null ? rb.transform : collider.transform;
            }
        }
    }

    public class Collision
    {
        readonly Rigidbody body;

        internal Collision(Collider other, Rigidbody otherBody, Vector3 relative) { collider = other; body = otherBody; relativeVelocity = relative; }

        public Collider collider { get; }
        /// <summary>
        /// Always the collider's own object here; Unity gives the attached rigidbody's object when
        /// the other side has a rigidbody, as transform does below.
        /// </summary>
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return body != null ? body.transform : collider.transform; } }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }
}
