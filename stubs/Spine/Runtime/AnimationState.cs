// Stand-in for Spine.AnimationState: tracks of TrackEntry advanced by Update and checked by Apply, which fires Complete each time an entry's time passes the end of its animation (every loop for looping entries).
using System;
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);

		readonly SkeletonData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		internal AnimationState(SkeletonData data)
		{
			this.data = data;
		}

		public event TrackEntryDelegate Complete;

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return SetAnimation(trackIndex, data.GetOrAddAnimation(animationName), loop);
		}

		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			if (animation == null) throw new ArgumentNullException("animation", "animation cannot be null.");
			while (tracks.Count <= trackIndex) tracks.Add(null);
			var entry = new TrackEntry(animation, loop);
			tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public void ClearTracks()
		{
			tracks.Clear();
		}

		// Advances every entry by delta seconds, first using up its delay.
		internal void Update(float delta)
		{
			foreach (var entry in tracks)
			{
				if (entry == null) continue;
				float d = delta;
				if (entry.delay > 0f)
				{
					entry.delay -= d;
					if (entry.delay > 0f) continue;
					d = -entry.delay;
					entry.delay = 0f;
				}
				entry.trackTime += d;
			}
		}

		// Poses the skeleton (nothing to pose here) and fires Complete for the entries whose time
		// passed the end of the animation since the last Apply; handlers run after all tracks are checked.
		public bool Apply(Skeleton skeleton)
		{
			if (skeleton == null) throw new ArgumentNullException("skeleton", "skeleton cannot be null.");
			List<TrackEntry> completed = null;
			bool applied = false;
			foreach (var entry in tracks)
			{
				if (entry == null || entry.delay > 0f) continue;
				applied = true;
				float duration = entry.animation.duration;
				bool complete;
				if (entry.loop)
					complete = duration <= 0f || Math.Floor(entry.trackTime / duration) > Math.Floor(Math.Max(entry.trackLast, 0f) / duration);
				else
					complete = entry.trackTime >= duration && entry.trackLast < duration;
				entry.trackLast = entry.trackTime;
				if (complete)
				{
					if (completed == null) completed = new List<TrackEntry>();
					completed.Add(entry);
				}
			}
			if (completed != null)
				foreach (var entry in completed)
				{
					entry.OnComplete();
					if (Complete != null) Complete(entry);
				}
			return applied;
		}
	}
}
