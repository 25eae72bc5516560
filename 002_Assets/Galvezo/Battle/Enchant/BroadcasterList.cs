/*
 * Enchant broadcasters keyed by enchant instance ID. Clear calls Cancel on every IEnchantService
 * in each one before emptying, and ForEach passes each stored broadcaster to an action.
 */
using System;
using SolteRex;
using UniRx;

namespace Galvezo.Battle.Enchant {
    public class BroadcasterList : Galvezo.Battle.BroadcasterList<EnchantInstanceID, Broadcaster> {
        public override void Clear() {
            foreach (var enchant in broadcasters) {
                enchant.Value.Broadcast<IEnchantService>(t => t.Cancel());
            }
            base.Clear();
        }

        public void ForEach(Action<Broadcaster> action) {
            foreach (var enchant in broadcasters) {
                action(enchant.Value);
            }
        }
    }
}
