// Stand-in for UnityEngine.Physics and RaycastHit: there is no physics world, so casts hit nothing; the layer collision matrix is kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get { return null; } }
    }

    public static class Physics
    {
        static readonly HashSet<long> ignoredPairs = new HashSet<long>();

        static long Pair(int a, int b)
        {
            return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance)
        {
            return new RaycastHit[0];
        }

        /// <summary>
        /// Any int is taken as a layer here. Unity accepts only layers 0 to 31 and reports an error
        /// for others.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            lock (ignoredPairs)
            {
                if (ignore) ignoredPairs.Add(Pair(layer1, layer2));
                else ignoredPairs.Remove(Pair(layer1, layer2));
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            lock (ignoredPairs) return ignoredPairs.Contains(Pair(layer1, layer2));
        }
    }
}
