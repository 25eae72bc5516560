// Stand-in for Spine.TrackEntry: one animation playing on a track of an AnimationState, with its delay, time and Complete event.
namespace Spine
{
	public class TrackEntry
	{
		internal readonly Animation animation;
		internal readonly bool loop;
		internal float trackTime;
		internal float trackLast = -1f;	// trackTime at the last Apply; -1 before the first

		// Seconds before the entry starts playing.
		public float delay;

		internal TrackEntry(Animation animation, bool loop)
		{
			this.animation = animation;
			this.loop = loop;
		}

		public event AnimationState.TrackEntryDelegate Complete;

		public float TrackTime
		{
			get { return trackTime; }
			set { trackTime = value; }
		}

		public bool IsComplete { get { return trackTime >= animation.duration; } }

		internal void OnComplete()
		{
			if (Complete != null) Complete(this);
		}
	}
}
