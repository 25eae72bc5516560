// Stand-in for UnityEngine.AI.NavMeshAgent, NavMeshObstacle and NavMeshObstacleShape: they keep their settings; the game steers its characters itself.
namespace UnityEngine.AI
{
    public enum NavMeshObstacleShape
    {
        Capsule = 0,
        Box = 1,
    }

    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 simulatedPosition;

        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public float speed { get; set; } = 3.5f;
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;

        /// <summary>
        /// Always returns true here; Unity's Warp returns false when the position cannot be placed
        /// on a NavMesh.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            simulatedPosition = newPosition;
            if (updatePosition) transform.position = newPosition;
            return true;
        }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }

        public NavMeshObstacleShape shape { get; set; } = NavMeshObstacleShape.Box;
    }
}
