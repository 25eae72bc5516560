// Stand-in for UnityEngine.Mesh and MeshFilter: an empty mesh with a name; bounds are not computed.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public void RecalculateBounds() { }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
