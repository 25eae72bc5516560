// Stand-in for Spine.Skeleton: the posed instance of a SkeletonData; keeps its slots (none without skeleton files) and their colours.
namespace Spine
{
	public class Skeleton
	{
		internal readonly SkeletonData data;
		readonly ExposedList<Slot> slots = new ExposedList<Slot>();

		internal Skeleton(SkeletonData data)
		{
			this.data = data;
		}

		public ExposedList<Slot> Slots { get { return slots; } }

		/// <summary>
		/// Only slots reset here; Spine's SetToSetupPose also resets bones and constraints.
		/// </summary>
		public void SetToSetupPose()
		{
			foreach (var slot in slots) slot.SetToSetupPose();
		}
	}
}
