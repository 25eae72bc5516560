// Stand-in for Spine.SkeletonData: with no skeleton files, it starts with one animation named "animation" and makes any other asked for on demand, each lasting 1 second.
namespace Spine
{
	public class SkeletonData
	{
		internal const float DefaultDuration = 1f;

		public ExposedList<Animation> animations = new ExposedList<Animation>();

		public ExposedList<Animation> Animations { get { return animations; } }

		internal SkeletonData()
		{
			animations.Add(new Animation("animation", DefaultDuration));
		}

		// The animation of that name, made if the data has none.
		internal Animation GetOrAddAnimation(string animationName)
		{
			foreach (var animation in animations)
				if (animation.name == animationName) return animation;
			var added = new Animation(animationName, DefaultDuration);
			animations.Add(added);
			return added;
		}
	}
}
