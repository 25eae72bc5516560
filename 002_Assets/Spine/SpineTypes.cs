/*
 * Spine runtime contracts and enums. AttachmentLoader has one factory per attachment kind; only
 * the region and mesh factories take a path besides skin and name. IConstraint extends IUpdatable,
 * so each constraint provides Update along with an int Order.
 */
namespace Spine
{
    public interface AttachmentLoader
    {
        RegionAttachment NewRegionAttachment(Skin skin, string name, string path);
        MeshAttachment NewMeshAttachment(Skin skin, string name, string path);
        BoundingBoxAttachment NewBoundingBoxAttachment(Skin skin, string name);
        PathAttachment NewPathAttachment(Skin skin, string name);
        PointAttachment NewPointAttachment(Skin skin, string name);
        ClippingAttachment NewClippingAttachment(Skin skin, string name);
    }

    /// <summary>
    /// Seven members, Region 0 to Clipping 6, while AttachmentLoader has six factories and none
    /// named for Linkedmesh.
    /// </summary>
    public enum AttachmentType
    {
        Region,
        Boundingbox,
        Mesh,
        Linkedmesh,
        Path,
        Point,
        Clipping
    }

    /// <summary>
    /// Numbered Normal 0 to Screen 3; Normal is the default.
    /// </summary>
    public enum BlendMode
    {
        Normal,
        Additive,
        Multiply,
        Screen
    }

    /// <summary>
    /// Texture formats, numbered Alpha 0 to RGBA8888 6.
    /// </summary>
    public enum Format
    {
        Alpha,
        Intensity,
        LuminanceAlpha,
        RGB565,
        RGBA4444,
        RGB888,
        RGBA8888
    }

    public interface IConstraint : IUpdatable
    {
        int Order { get; }
    }

    public interface IUpdatable
    {
        void Update();
    }

    public enum MixDirection
    {
        In,
        Out
    }

    /// <summary>
    /// Setup is 0 and the default; CurrentLayered is 2.
    /// </summary>
    public enum MixPose
    {
        Setup,
        Current,
        CurrentLayered
    }

    public enum PositionMode
    {
        Fixed,
        Percent
    }

    public enum RotateMode
    {
        Tangent,
        Chain,
        ChainScale
    }

    /// <summary>
    /// Length is 0 and the default, unlike PositionMode, where Fixed is 0.
    /// </summary>
    public enum SpacingMode
    {
        Length,
        Fixed,
        Percent
    }
}
