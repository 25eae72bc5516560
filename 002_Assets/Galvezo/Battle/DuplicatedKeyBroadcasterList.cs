/*
 * Keeps broadcasters in an ordered list of ID/broadcaster pairs, so one ID can own several
 * broadcasters at once. CreateItem builds and stores a pair, lookups match IDs with Equals, and
 * Clear empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Galvezo.Battle {
    public class DuplicatedKeyBroadcasterList<IDType, BroadcasterType> where IDType : IEquatable<IDType> where BroadcasterType : IBroadcaster, new() {
        protected readonly List<Tuple<IDType, BroadcasterType>> broadcasters = new List<Tuple<IDType, BroadcasterType>>();

        public BroadcasterType CreateItem(IDType instanceID) {
            var broadcaster = new BroadcasterType();
            var entry = Tuple.Create(instanceID, broadcaster);
            // OnDisused removes only this exact tuple by reference, so disusing one broadcaster
            // leaves other entries that share its ID in place.
            broadcaster.OnDisused = () => broadcasters.RemoveAll(x => ReferenceEquals(x, entry));
            broadcasters.Add(entry);
            return broadcaster;
        }

        public bool Exsists(IDType instanceID) {
            return broadcasters.Any(x => x.Item1.Equals(instanceID));
        }

        public bool TryGetValues(IDType instanceID, out BroadcasterType[] broadcasters) {
            // The out parameter shadows the field, hence this.broadcasters; ToArray never yields
            // null, so the result is true only when at least one pair matched.
            broadcasters = this.broadcasters.FindAll(x => x.Item1.Equals(instanceID)).Select(x => x.Item2).ToArray();
            return broadcasters != null && broadcasters.Any();
        }

        public virtual void Clear() {
            broadcasters.Clear();
        }
    }
}
