/*
 * Ties the character's barrier flag to an enchant's lifetime. Construction passes itself to
 * broadcaster.Subscribe and sets BarrierStatus.Enabled to true, and Cancel reverses both,
 * unsubscribing only when a broadcaster is present.
 */
using System;
using Galvezo.Character.Status;
using UniRx;

namespace Galvezo.Battle.Enchant {
    /// <summary>
    /// バリアーサービス
    /// </summary>
    class Barrior : IEnchantService {
        private Broadcaster broadcaster;
        private BarrierStatus barriorStatus;

        public Barrior(Broadcaster broadcaster, BarrierStatus barriorStatus) {
            this.broadcaster = broadcaster;
            this.barriorStatus = barriorStatus;
            this.broadcaster.Subscribe<Barrior>(this);

            // キャラクター状態の「バリアー」をON
            this.barriorStatus.Enabled.Value = true;
        }

        public void Cancel() {
            if (broadcaster != null) {
                broadcaster.Unsubscribe<Barrior>(this);
            }

            // キャラクター状態の「バリアー」をOFF
            barriorStatus.Enabled.Value = false;
        }
    }
}
