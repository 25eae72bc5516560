// Stand-in for Spine.Skin and the attachment classes that the game's AttachmentLoader interface names; nothing in the game makes or reads them.
namespace Spine
{
	public class Skin { }

	public class RegionAttachment { }

	public class MeshAttachment { }

	public class BoundingBoxAttachment { }

	public class PathAttachment { }

	public class PointAttachment { }

	public class ClippingAttachment { }
}
