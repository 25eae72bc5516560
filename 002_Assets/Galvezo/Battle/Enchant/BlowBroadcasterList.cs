/*
 * A Blow broadcaster list whose Clear calls Cancel on every Blow in each broadcaster before
 * emptying.
 */
using UniRx;

namespace Galvezo.Battle.Enchant {
    public class BlowBroadcasterList : DuplicatedKeyBroadcasterList<string, Broadcaster> {
        public override void Clear() {
            foreach (var blows in broadcasters) {
                blows.Item2.Broadcast<Blow>(t => t.Cancel());
            }
            base.Clear();
        }
    }
}
