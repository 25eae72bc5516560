// Stand-in for Spine.Slot and Spine.SlotData: a named slot of a skeleton with its colour (setup colour white).
namespace Spine
{
	public class SlotData
	{
		public string name;
		internal float r = 1f, g = 1f, b = 1f, a = 1f;

		internal SlotData(string name) { this.name = name; }
	}

	public class Slot
	{
		readonly SlotData data;

		internal Slot(SlotData data)
		{
			this.data = data;
			SetToSetupPose();
		}

		public SlotData Data { get { return data; } }
		public float R { get; set; }
		public float G { get; set; }
		public float B { get; set; }
		public float A { get; set; }

		/// <summary>
		/// Only the colour resets here; Spine also restores the setup attachment.
		/// </summary>
		internal void SetToSetupPose()
		{
			R = data.r;
			G = data.g;
			B = data.b;
			A = data.a;
		}
	}
}
