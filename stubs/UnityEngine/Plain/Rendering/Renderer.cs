// Stand-in for UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer: keep enabled, materials and bones; draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        internal Material[] shared = new Material[0];
        Material[] instances;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
        }

        // This renderer's own copies of its shared materials, made on first use.
        public Material[] materials
        {
            get
            {
                if (instances == null || instances.Length != shared.Length)
                {
                    instances = new Material[shared.Length];
                    for (int i = 0; i < shared.Length; i++)
                        instances[i] = shared[i] != null ? shared[i].Copy() : null;
                }
                return (Material[])instances.Clone();
            }
        }

        // No geometry: an empty box at the renderer's position.
        public Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        Transform[] boneArray = new Transform[0];

        public Transform[] bones
        {
            get { return (Transform[])boneArray.Clone(); }
            set { boneArray = value != null ? (Transform[])value.Clone() : new Transform[0]; }
        }

        public bool updateWhenOffscreen { get; set; }

        public Mesh sharedMesh { get; set; }
    }
}
