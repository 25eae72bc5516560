// Stand-in for Spine.Animation: a named animation with a duration (no timelines; nothing is posed).
namespace Spine
{
	public class Animation
	{
		public string name;
		internal float duration;

		internal Animation(string name, float duration)
		{
			this.name = name;
			this.duration = duration;
		}
	}
}
