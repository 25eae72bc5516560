// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and CapsuleCollider: shapes and world bounds from the transform; nothing collides.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // World-space box around the shape (its local extents scaled by the transform).
        public Bounds bounds
        {
            // Here the extents are only scaled, not rotated, and a disabled collider still gets
            // them. Unity's bounds are the world box around the rotated shape, and they are empty
            // when the collider is disabled.
            get
            {
                var t = transform;
                var s = t.lossyScale;
                var e = LocalExtents();
                var size = new Vector3(Mathf.Abs(e.x * s.x), Mathf.Abs(e.y * s.y), Mathf.Abs(e.z * s.z)) * 2f;
                return new Bounds(t.TransformPoint(LocalCenter()), size);
            }
        }

        internal virtual Vector3 LocalCenter() { return Vector3.zero; }

        internal virtual Vector3 LocalExtents() { return Vector3.zero; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter() { return center; }

        internal override Vector3 LocalExtents() { return size * 0.5f; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        internal override Vector3 LocalCenter() { return center; }

        internal override Vector3 LocalExtents() { return new Vector3(radius, radius, radius); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        // Axis of the capsule: 0 = x, 1 = y, 2 = z.
        public int direction { get; set; } = 1;

        internal override Vector3 LocalCenter() { return center; }

        internal override Vector3 LocalExtents()
        {
            float half = Mathf.Max(height * 0.5f, radius);
            var e = new Vector3(radius, radius, radius);
            if (direction == 0) e.x = half;
            else if (direction == 2) e.z = half;
            else e.y = half;
            return e;
        }
    }
}
