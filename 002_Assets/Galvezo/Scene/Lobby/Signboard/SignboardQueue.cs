/*
 * Keeps signboard information sorted so the best candidates come first: joinable and not full
 * before the rest, then nearer before farther, then by signboard ID. Dequeue and DequeueRange take
 * from the front.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvezo.Scene.Lobby.Signboard
{
	public class SignboardQueue
	{
		class SignboardComparer : IComparer<InvitationSignboardInformation>
		{
			public int Compare(InvitationSignboardInformation a, InvitationSignboardInformation b)
			{
				if (!a.Filled && a.IsJoinable)
				{
					if (b.Filled || !b.IsJoinable)
					{
						return -1;
					}
				}

				if (a.Filled || !a.IsJoinable)
				{
					if (!b.Filled && b.IsJoinable)
					{
						return 1;
					}
				}

				var comparing = (a.Distance).CompareTo(b.Distance);
				if (comparing != 0)
				{
					return comparing;
				}
				// The ID tie-break gives equal-distance signboards a fixed order.
				return a.SignboardID.CompareTo(b.SignboardID);
			}
		}

		List<InvitationSignboardInformation> signboards;

		SignboardComparer comparer = new SignboardComparer();

		public int Count { get { return signboards.Count; } }

		public SignboardQueue(List<InvitationSignboardInformation> signboards)
		{
			// The caller's list is kept and sorted in place, so both share it until AddRange
			// replaces it.
			this.signboards = signboards;
			this.signboards.Sort(comparer);
		}

		public void Enqueue(InvitationSignboardInformation signboard)
		{
			var idx = this.signboards.BinarySearch(signboard, comparer);
			// A negative result is the complement of the insertion point, and ~idx restores it so
			// the list stays sorted. Example: -3 becomes index 2.
			this.signboards.Insert(idx >= 0 ? idx : ~idx, signboard);
		}

		public InvitationSignboardInformation Dequeue()
		{
			var signboard = signboards[0];
			signboards.RemoveAt(0);
			return signboard;
		}

		public InvitationSignboardInformation[] DequeueRange(int count)
		{
			var result = signboards.Take(count).ToArray();
			signboards.RemoveRange(0, count);
			return result;
		}

		public bool Remove(InvitationSignboardInformation signboard)
		{
			return signboards.Remove(signboard);
		}
		
		public void Clear()
		{
			signboards.Clear();
		}

		public InvitationSignboardInformation Find(Predicate<InvitationSignboardInformation> predicate)
		{
			return signboards.Find(predicate);
		}

		public void AddRange(List<InvitationSignboardInformation> signboards)
		{
			// Builds a new merged list and re-sorts all of it.
			var result = this.signboards.Concat(signboards).ToList();
			result.Sort(comparer);
			this.signboards = result;
		}
	}
}
