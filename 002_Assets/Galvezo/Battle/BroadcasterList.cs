/*
 * Holds broadcasters by ID and drops each one automatically when its OnDisused fires, that is,
 * when its last subscriber leaves.
 */
using System.Collections.Generic;

namespace Galvezo.Battle
{
	public class BroadcasterList<IDType, BroadcasterType> where BroadcasterType : IBroadcaster, new()
	{
		readonly protected Dictionary<IDType, BroadcasterType> broadcasters = new Dictionary<IDType, BroadcasterType>();

		public BroadcasterList()
		{
		}

		public BroadcasterType CreateItem(IDType instanceID)
		{
			BroadcasterType b = new BroadcasterType();
			// The callback captures the ID, so a broadcaster removes its own entry. Removing an ID
			// that is already gone does nothing.
			b.OnDisused = () => { Remove(instanceID); };
			
			// Dictionary.Add throws ArgumentException if the ID already has a broadcaster.
			broadcasters.Add(instanceID, b);
			return b;
		}

		public bool Exsists(IDType instanceID)
		{
			return broadcasters.ContainsKey(instanceID);
		}

		public bool TryGetValue(IDType instanceID, out BroadcasterType broadcaster)
		{
			return broadcasters.TryGetValue(instanceID, out broadcaster);
		}

		public virtual void Clear()
		{
			broadcasters.Clear();
		}

		void Remove(IDType instanceID)
		{
			if (broadcasters.ContainsKey(instanceID))
			{
				broadcasters.Remove(instanceID);
			}
		}
	}
}
