// Stand-in for UnityEngine's colliders (Unity is absent): world bounds and ray tests for box, sphere, capsule and mesh shapes.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return go != null ? go.GetComponentInParent<Rigidbody>() : null; } }

        /// <summary>The shape's box in the object's local space (the mesh, sphere and capsule shapes say theirs).</summary>
        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.zero); } }

        /// <summary>The world-space box that holds the collider.</summary>
        public virtual Bounds bounds { get { return WorldBox(transform, LocalBox); } }

        internal static Bounds WorldBox(Transform t, Bounds local)
        {
            Vector3 c = local.center, e = local.extents;
            var b = new Bounds(t.TransformPoint(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }

        /// <summary>
        /// Gives the nearest point on the world bounds box, so for a sphere, a capsule or a rotated
        /// box the point can lie off the surface. Unity returns the nearest point on the collider's
        /// own shape.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return RayTest(ray, maxDistance, ref hitInfo);
        }

        /// <summary>Tests the ray against the shape's local box; a ray that starts inside does not hit, as in Unity.</summary>
        internal virtual bool RayTest(Ray ray, float maxDistance, ref RaycastHit hit)
        {
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            Bounds box = LocalBox;
            if (d.sqrMagnitude == 0f || !box.IntersectRay(new Ray(o, d), out float dist) || dist < 0f) return false;
            Vector3 local = o + d.normalized * dist;
            Vector3 rel = local - box.center, e = box.extents;
            Vector3 n;
            float ax = e.x > 0f ? Math.Abs(rel.x) / e.x : 0f, ay = e.y > 0f ? Math.Abs(rel.y) / e.y : 0f, az = e.z > 0f ? Math.Abs(rel.z) / e.z : 0f;
            if (ax >= ay && ax >= az) n = new Vector3(Math.Sign(rel.x), 0f, 0f);
            else if (ay >= az) n = new Vector3(0f, Math.Sign(rel.y), 0f);
            else n = new Vector3(0f, 0f, Math.Sign(rel.z));
            return Fill(ray, maxDistance, t.TransformPoint(local), LocalNormalToWorld(t, n), Vector2.zero, ref hit);
        }

        internal static Vector3 LocalNormalToWorld(Transform t, Vector3 n)
        {
            Vector3 s = t.lossyScale;
            return (t.rotation * new Vector3(s.x != 0f ? n.x / s.x : n.x, s.y != 0f ? n.y / s.y : n.y, s.z != 0f ? n.z / s.z : n.z)).normalized;
        }

        internal bool Fill(Ray ray, float maxDistance, Vector3 point, Vector3 normal, Vector2 uv, ref RaycastHit hit)
        {
            float distance = Vector3.Dot(point - ray.origin, ray.direction);
            if (distance < 0f || distance > maxDistance) return false;
            hit = new RaycastHit { point = point, normal = normal, distance = distance, collider = this, textureCoord = uv };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * radius * 2f); } }
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * WorldRadius * 2f); } }

        internal override bool RayTest(Ray ray, float maxDistance, ref RaycastHit hit)
        {
            Vector3 c = transform.TransformPoint(center), oc = ray.origin - c;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
            if (q < 0f) return false;
            float disc = b * b - q;
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            Vector3 p = ray.GetPoint(t);
            return Fill(ray, maxDistance, p, (p - c).normalized, Vector2.zero, ref hit);
        }
    }

    /// <summary>Its ray test and bounds use the box around the capsule.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Bounds LocalBox
        {
            get
            {
                float d = radius * 2f, h = Math.Max(height, d);
                return new Bounds(center, new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d));
            }
        }
    }

    /// <summary>Rays hit the mesh's triangles (front faces, as Unity's queries do by default).</summary>
    public class MeshCollider : Collider
    {
        Mesh mesh;
        bool meshSet;
        public bool convex { get; set; }
        public Mesh sharedMesh
        {
            // Until a mesh is assigned, this reads the MeshFilter's mesh on every call, so later
            // changes to the filter show up here. In Unity the collider keeps the mesh it took
            // when it was added.
            get { if (!meshSet && go != null) { MeshFilter f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; } return mesh; }
            set { mesh = value; meshSet = true; }
        }
        internal override Bounds LocalBox { get { Mesh m = sharedMesh; return m != null ? m.bounds : new Bounds(); } }

        public override Bounds bounds
        {
            get
            {
                Mesh m = sharedMesh;
                Vector3[] v = m != null ? m.VertexArray : null;
                if (v == null || v.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Matrix4x4 toWorld = transform.localToWorldMatrix;
                var b = new Bounds(toWorld.MultiplyPoint3x4(v[0]), Vector3.zero);
                foreach (Vector3 p in v) b.Encapsulate(toWorld.MultiplyPoint3x4(p));
                return b;
            }
        }

        internal override bool RayTest(Ray ray, float maxDistance, ref RaycastHit hit)
        {
            Mesh m = sharedMesh;
            // A convex mesh, or one with fewer than three triangle indices, goes to the base test
            // against the mesh's local bounds box. Unity tests a convex collider against its
            // convex hull.
            if (m == null || m.TriangleArray.Length < 3 || convex) return m != null && base.RayTest(ray, maxDistance, ref hit);
            if (!WorldBox(transform, m.bounds).IntersectRay(ray, out float boxDist) || boxDist > maxDistance) return false;
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3[] v = m.VertexArray;
            int[] tri = m.TriangleArray;
            float best = float.PositiveInfinity;
            int bestTri = -1;
            float bu = 0f, bv = 0f;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
                // Unity's clockwise winding: the front face is the side that Cross(e1, e2) points to.
                if (Vector3.Dot(Vector3.Cross(e1, e2), d) >= 0f && !Physics.queriesHitBackfaces) continue;
                Vector3 p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-12f) continue;
                float inv = 1f / det;
                Vector3 s = o - a;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(d, q) * inv;
                if (w < 0f || u + w > 1f) continue;
                float k = Vector3.Dot(e2, q) * inv;
                if (k >= 0f && k < best) { best = k; bestTri = i; bu = u; bv = w; }
            }
            if (bestTri < 0) return false;
            Vector3 va = v[tri[bestTri]], vb = v[tri[bestTri + 1]], vc = v[tri[bestTri + 2]];
            Vector3 normal = LocalNormalToWorld(t, Vector3.Cross(vb - va, vc - va).normalized);
            if (Vector3.Dot(normal, ray.direction) > 0f) normal = -normal;
            Vector2[] uv = m.UvArray;
            Vector2 tc = uv != null && uv.Length == v.Length
                ? uv[tri[bestTri]] * (1f - bu - bv) + uv[tri[bestTri + 1]] * bu + uv[tri[bestTri + 2]] * bv : Vector2.zero;
            return Fill(ray, maxDistance, t.TransformPoint(o + d * best), normal, tc, ref hit);
        }
    }
}
