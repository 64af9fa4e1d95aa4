// Stand-in for Unity's physics (no forces, no solver): queries (Raycast, RaycastAll, OverlapBox) over the
// colliders' world AABBs, collision ignoring per pair and per layer pair (the layer pairs, as in Unity,
// apply to the step's contacts; queries take their layer mask alone), and a fixed step that moves
// non-kinematic bodies by their velocity and sends OnTrigger/OnCollision Enter and Exit when two
// colliders' bounds start or stop overlapping. Nothing pushes colliders apart.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2), AllLayers = ~0; // layer 2 is Unity's "Ignore Raycast"

        // Unity's layer collision matrix (project settings), which the host sets; a pair not set collides.
        static readonly bool[,] ignoredLayers = new bool[32, 32];
        static readonly HashSet<Pair> ignoredPairs = new HashSet<Pair>();
        static HashSet<Pair> touching = new HashSet<Pair>();

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) ignoredPairs.Add(new Pair(collider1, collider2));
            else ignoredPairs.Remove(new Pair(collider1, collider2));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) =>
            ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = ignore;

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignoredLayers[layer1, layer2];

        /// <summary>Nearest hit; a collider whose box holds the origin is not hit (as in Unity).</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            bool found = false;
            foreach (RaycastHit hit in Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction))
                if (!found || hit.distance < hitInfo.distance) { hitInfo = hit; found = true; }
            return found;
        }

        /// <summary>Every hit, unsorted (as in Unity).</summary>
        public static RaycastHit[] RaycastAll(Ray ray) =>
            Cast(ray.origin, ray.direction, float.PositiveInfinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal).ToArray();

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) =>
            OverlapBox(center, halfExtents, Quaternion.identity, AllLayers);

        /// <summary>The box is taken as the AABB of the rotated box.</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Bounds box = Box(center, halfExtents, orientation);
            return Live().Where(c => Selected(c, layerMask, queryTriggerInteraction) && Overlap(c.bounds, box)).ToArray();
        }

        /// <summary>Called by the frame loop once per fixed step, after FixedUpdate.</summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
                if (body != null && body.gameObject.activeInHierarchy) body.Advance(dt);
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
                if (body != null && body.gameObject.activeInHierarchy) body.Advance(dt);
            ignoredPairs.RemoveWhere(p => p.A == null || p.B == null);

            Collider[] cs = Live().ToArray();
            Bounds[] bs = cs.Select(c => c.bounds).ToArray();
            Rigidbody[] rbs = cs.Select(Body).ToArray();
            var index = new Dictionary<Collider, int>(new SameObject());
            for (int i = 0; i < cs.Length; i++) index[cs[i]] = i;

            // Events are gathered first and sent afterwards, so that handlers see a finished step.
            var now = new HashSet<Pair>();
            var send = new List<Action>();
            for (int i = 0; i < cs.Length; i++)
                for (int j = i + 1; j < cs.Length; j++)
                {
                    if (!Reported(cs[i], rbs[i], cs[j], rbs[j]) || !Overlap(bs[i], bs[j])) continue;
                    var pair = new Pair(cs[i], cs[j]);
                    now.Add(pair);
                    if (!touching.Contains(pair)) send.Add(Messages(i, j, "Enter", cs, bs, rbs));
                }
            // A pair that was left because a collider went away, got disabled or ignored is dropped without a message.
            foreach (Pair pair in touching)
                if (!now.Contains(pair) && index.TryGetValue(pair.A, out int i) && index.TryGetValue(pair.B, out int j)
                    && Reported(cs[i], rbs[i], cs[j], rbs[j]))
                    send.Add(Messages(i, j, "Exit", cs, bs, rbs));
            touching = now;
            foreach (Action message in send) message();
        }

        // Unity reports a pair only when a rigidbody is involved: any for triggers, a non-kinematic one for
        // collisions; never between colliders of the same body, of ignored layers or of an ignored pair.
        static bool Reported(Collider a, Rigidbody ra, Collider b, Rigidbody rb)
        {
            if (ra != null && ReferenceEquals(ra, rb)) return false;
            if (ignoredLayers[a.gameObject.layer, b.gameObject.layer] || ignoredPairs.Contains(new Pair(a, b))) return false;
            return a.isTrigger || b.isTrigger ? ra != null || rb != null
                : (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
        }

        static Action Messages(int i, int j, string phase, Collider[] cs, Bounds[] bs, Rigidbody[] rbs)
        {
            Collider a = cs[i], b = cs[j];
            if (a.isTrigger || b.isTrigger)
                return () => { Send(a, rbs[i], "OnTrigger" + phase, b); Send(b, rbs[j], "OnTrigger" + phase, a); };
            bool enter = phase == "Enter"; // as in Unity, an exit carries no contact
            Collision forA = Contact(a, bs[i], b, bs[j], rbs[j], enter), forB = Contact(b, bs[j], a, bs[i], rbs[i], enter);
            return () => { Send(a, rbs[i], "OnCollision" + phase, forA); Send(b, rbs[j], "OnCollision" + phase, forB); };
        }

        // As in Unity, a message also reaches the object of the rigidbody that the collider is attached to.
        static void Send(Collider to, Rigidbody body, string message, object value)
        {
            if (to == null) return;
            to.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != to.gameObject) body.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }

        // One contact at the centre of the two boxes' overlap; the normal, from other towards self, is along
        // the axis of least penetration (among the axes where both boxes have depth), else between the centres.
        static Collision Contact(Collider self, Bounds sb, Collider other, Bounds ob, Rigidbody otherBody, bool touch)
        {
            if (!touch) return new Collision(other, otherBody, new ContactPoint[0]);
            Vector3 lo = Max(sb.min, ob.min), hi = Min(sb.max, ob.max), d = sb.center - ob.center;
            int axis = -1;
            float least = float.PositiveInfinity;
            for (int k = 0; k < 3; k++)
            {
                float depth = C(hi, k) - C(lo, k);
                if (C(sb.size, k) > 0f && C(ob.size, k) > 0f && depth < least) { least = depth; axis = k; }
            }
            Vector3 normal = axis >= 0 ? Axis(axis, C(d, axis) < 0f ? -1f : 1f)
                : d.sqrMagnitude > 0f ? d.normalized : Vector3.up;
            var contact = new ContactPoint((lo + hi) * 0.5f, normal, self, other);
            return new Collision(other, otherBody, new[] { contact });
        }

        static IEnumerable<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            float length = direction.magnitude;
            if (length == 0f) yield break;
            direction = direction / length;
            foreach (Collider c in Live())
                if (Selected(c, layerMask, q) && RayBox(c.bounds, origin, direction, maxDistance, out float t, out Vector3 normal))
                    yield return new RaycastHit { collider = c, point = origin + direction * t, normal = normal, distance = t };
        }

        // Slab method; no hit when the origin is inside the box.
        static bool RayBox(Bounds b, Vector3 o, Vector3 d, float maxDistance, out float t, out Vector3 normal)
        {
            Vector3 mn = b.min, mx = b.max;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = -1;
            t = 0f; normal = Vector3.zero;
            for (int k = 0; k < 3; k++)
            {
                float ok = C(o, k), dk = C(d, k), lo = C(mn, k), hi = C(mx, k);
                if (dk == 0f) { if (ok < lo || ok > hi) return false; continue; }
                float t1 = (lo - ok) / dk, t2 = (hi - ok) / dk;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > enter) { enter = t1; axis = k; }
                if (t2 < exit) exit = t2;
            }
            if (axis < 0 || enter < 0f || enter > exit || enter > maxDistance) return false;
            t = enter;
            normal = Axis(axis, C(d, axis) > 0f ? -1f : 1f);
            return true;
        }

        static IEnumerable<Collider> Live() =>
            Object.FindObjectsOfType<Collider>().Where(c => c != null && c.enabled && c.gameObject.activeInHierarchy);

        static bool Selected(Collider c, int layerMask, QueryTriggerInteraction q) =>
            (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore);

        static Rigidbody Body(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                var body = t.GetComponent<Rigidbody>();
                if (body != null) return body;
            }
            return null;
        }

        /// <summary>World AABB of a box given by centre, half extents and rotation.</summary>
        internal static Bounds Box(Vector3 center, Vector3 half, Quaternion rotation)
        {
            Vector3 x = rotation * new Vector3(half.x, 0f, 0f), y = rotation * new Vector3(0f, half.y, 0f), z = rotation * new Vector3(0f, 0f, half.z);
            var extents = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x),
                Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
            return new Bounds(center, extents * 2f);
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        static float C(Vector3 v, int k) => k == 0 ? v.x : k == 1 ? v.y : v.z;
        static Vector3 Axis(int k, float s) => new Vector3(k == 0 ? s : 0f, k == 1 ? s : 0f, k == 2 ? s : 0f);
        static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

        /// <summary>An unordered pair of colliders, by reference.</summary>
        readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider A, B;
            public Pair(Collider a, Collider b) { A = a; B = b; }
            public bool Equals(Pair o) => ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B) || ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A);
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
        }

        sealed class SameObject : IEqualityComparer<Collider>
        {
            public bool Equals(Collider a, Collider b) => ReferenceEquals(a, b);
            public int GetHashCode(Collider c) => RuntimeHelpers.GetHashCode(c);
        }
    }
}
