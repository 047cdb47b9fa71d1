// Stand-in for UnityEngine.Physics (Unity is absent): queries against the colliders' shapes; touches are told by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector2 textureCoord { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { Rigidbody b = rigidbody; return b != null ? b.transform : collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
        public float separation { get; internal set; }
    }

    /// <summary>What a behaviour hears of a collision: the other side and where they touch.</summary>
    public class Collision
    {
        internal GameObject other;
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : other.GetComponentInParent<Rigidbody>(); } }
        public GameObject gameObject { get { Rigidbody b = rigidbody; return b != null ? b.gameObject : collider != null ? collider.gameObject : other; } }
        public Transform transform { get { return gameObject.transform; } }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public int contactCount { get { return contacts.Length; } }
        public ContactPoint GetContact(int index) { return contacts[index]; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesHitBackfaces { get; set; }

        /// <summary>Told by the host: a and b touch. Sends OnTrigger*/OnCollision* (phase enter, stay or exit) to both sides.</summary>
        public static event Action<GameObject, GameObject, bool, string> touched;

        static Physics() { EngineLoop.OnReset += () => { gravity = new Vector3(0f, -9.81f, 0f); queriesHitTriggers = true; queriesHitBackfaces = false; }; }

        // ---- queries ----
        static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (GameObject g in GameObject.all.ToArray())
            {
                if (g.destroyed || (layerMask & (1 << g.layer)) == 0 || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                    if (c is Collider col && !col.destroyed && col.enabled && (triggers || !col.isTrigger)) yield return col;
            }
        }

        internal static List<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q, Func<Collider, bool> skip = null)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Candidates(layerMask, q))
            {
                if (skip != null && skip(c)) continue;
                var hit = new RaycastHit();
                if (c.RayTest(ray, maxDistance, ref hit)) hits.Add(hit);
            }
            // Hits are sorted nearest first in this stub. Unity's RaycastAll returns them in no
            // set order, so callers there must sort the array themselves.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Hits(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray, out RaycastHit _, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out RaycastHit _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            Vector3 d = end - start;
            return d.sqrMagnitude > 0f && Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask, queryTriggerInteraction);
        }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Linecast(start, end, out RaycastHit _, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Hits(ray, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        /// <summary>The sphere sweeps the colliders' world bounds grown by its radius.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var ray = new Ray(origin, direction);
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
            {
                Bounds b = c.bounds;
                b.extents += Vector3.one * radius;
                if (!b.IntersectRay(ray, out float d) || d < 0f || d > maxDistance || d >= best) continue;
                best = d;
                Vector3 center = ray.GetPoint(d);
                Vector3 p = c.ClosestPoint(center);
                hitInfo = new RaycastHit { point = p, normal = (center - p).sqrMagnitude > 0f ? (center - p).normalized : -ray.direction, distance = d, collider = c };
            }
            return best < float.PositiveInfinity;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Candidates(layerMask, queryTriggerInteraction).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        // ---- touches ----
        static Collider ColliderOf(GameObject g)
        {
            Collider[] own = g.GetComponents<Collider>();
            return own.FirstOrDefault(c => c.enabled) ?? own.FirstOrDefault() ?? g.GetComponentInChildren<Collider>();
        }

        // The host says that a and b touch (phase "enter", "stay" or "exit"). Both sides' scripts, disabled ones too, and
        // those on the Rigidbody's object when the collider sits on a child, get OnTrigger*(Collider) or OnCollision*(Collision).
        public static void Touch(GameObject a, GameObject b, bool trigger, string phase)
        {
            if (a == null || b == null || !a.activeInHierarchy || !b.activeInHierarchy) return;
            string suffix = phase == "enter" ? "Enter" : phase == "stay" ? "Stay" : phase == "exit" ? "Exit" : null;
            if (suffix == null) { Debug.LogError("Physics.Touch: unknown phase " + phase); return; }
            touched?.Invoke(a, b, trigger, phase);
            Collider ca = ColliderOf(a), cb = ColliderOf(b);
            if (ca == null || cb == null) { Debug.LogWarning("Physics.Touch: " + (ca == null ? a.name : b.name) + " has no collider"); return; }
            string message = (trigger ? "OnTrigger" : "OnCollision") + suffix;
            Send(a, ca, message, trigger ? (object)cb : MakeCollision(ca, cb, b));
            Send(b, cb, message, trigger ? (object)ca : MakeCollision(cb, ca, a));
        }

        static void Send(GameObject g, Collider own, string message, object arg)
        {
            var receivers = new List<GameObject> { g };
            Rigidbody body = own.attachedRigidbody;
            if (body != null && body.gameObject != g) receivers.Add(body.gameObject);
            foreach (GameObject r in receivers)
                foreach (MonoBehaviour mb in r.GetComponents<MonoBehaviour>())
                    if (!mb.destroyed) EngineLoop.Call(mb, message, arg);
        }

        /// <summary>The collision as self sees it: the contact lies on the other's bounds, its normal points toward self.</summary>
        static Collision MakeCollision(Collider self, Collider other, GameObject otherObject)
        {
            Bounds ob = other.bounds;
            Vector3 c = self.bounds.center, p = ob.ClosestPoint(c), n;
            if ((c - p).sqrMagnitude > 1e-10f) n = (c - p).normalized;
            else
            {
                Vector3 lo = c - ob.min, hi = ob.max - c;
                float[] gaps = { lo.x, hi.x, lo.y, hi.y, lo.z, hi.z };
                int i = Array.IndexOf(gaps, gaps.Min());
                n = new Vector3[] { Vector3.left, Vector3.right, Vector3.down, Vector3.up, Vector3.back, Vector3.forward }[i];
            }
            Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            Vector3 vs = rs != null ? rs.velocity : Vector3.zero, vo = ro != null ? ro.velocity : Vector3.zero;
            return new Collision
            {
                other = otherObject, collider = other, relativeVelocity = vo - vs,
                contacts = new[] { new ContactPoint { point = p, normal = n, thisCollider = self, otherCollider = other } }
            };
        }
    }
}
