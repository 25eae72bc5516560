// Stand-in for UnityEngine.Rigidbody, RigidbodyConstraints and CollisionDetectionMode: keeps its settings; no physics steps move it.
namespace UnityEngine
{
    [System.Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionY = 4,
        FreezeRotation = 112,
    }

    public enum CollisionDetectionMode
    {
        Continuous = 1,
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;

        public Vector3 velocity { get; set; }

        public bool useGravity { get; set; } = true;

        public RigidbodyConstraints constraints { get; set; }

        public CollisionDetectionMode collisionDetectionMode { get; set; }
    }
}
