// Stand-in for Unity's physics (no forces, no solver): colliders. Each one is seen as its world-space
// axis-aligned box (bounds), which Physics' queries and fixed step test.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>World AABB: the local shape moved, rotated and scaled by the transform.</summary>
        public Bounds bounds => WorldBounds();

        internal virtual Bounds WorldBounds() => LocalBox(Vector3.zero, Vector3.one);

        internal Bounds LocalBox(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            return Physics.Box(t.position + t.rotation * Vector3.Scale(center, scale), Vector3.Scale(size, scale) * 0.5f, t.rotation);
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            Vector3 mn = b.min, mx = b.max;
            return new Vector3(System.Math.Min(System.Math.Max(position.x, mn.x), mx.x),
                System.Math.Min(System.Math.Max(position.y, mn.y), mx.y),
                System.Math.Min(System.Math.Max(position.z, mn.z), mx.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds WorldBounds() => LocalBox(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds WorldBounds()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            float r = System.Math.Abs(radius) * System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
            return new Bounds(t.position + t.rotation * Vector3.Scale(center, s), Vector3.one * (2f * r));
        }
    }

    /// <summary>The mesh is not read: its bounds are a unit box under the transform.</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }
}
