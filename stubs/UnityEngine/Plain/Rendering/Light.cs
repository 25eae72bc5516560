// Stand-in for UnityEngine.Light, LightType, LightBakingOutput, LightProbeGroup and Projector: keep their settings; light and project nothing.
namespace UnityEngine
{
    /// <summary>
    /// Unity also has Area and Disc light types; this stub has only these three.
    /// </summary>
    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
    }

    public struct LightBakingOutput
    {
        public bool isBaked;
    }

    // Nothing is baked: lights are realtime.
    public sealed class Light : Behaviour
    {
        public LightBakingOutput bakingOutput { get; set; }

        public LightType type { get; set; } = LightType.Point;

        public float range { get; set; } = 10f;
    }

    public sealed class LightProbeGroup : Behaviour
    {
        Vector3[] positions = new Vector3[0];

        public Vector3[] probePositions
        {
            get { return (Vector3[])positions.Clone(); }
            set { positions = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }
    }

    public sealed class Projector : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 10f;
        public float fieldOfView { get; set; } = 60f;

        public float aspectRatio { get; set; } = 1f;

        public Material material { get; set; }
    }
}
