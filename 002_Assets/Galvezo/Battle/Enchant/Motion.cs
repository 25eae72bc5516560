/*
 * Plays one clip on a character for a set time while registered on an enchant broadcaster. When
 * the timer completes it only unregisters, leaving the clip to run out. Finish and Cancel instead
 * stop the timer, cross-fade to the default motion and then unregister.
 */
using System;
using Galvezo.Character.Animation;
using UniRx;
using UnityEngine;

namespace Galvezo.Battle.Enchant {
    /// <summary>
    /// モーションブレンドのサービス
    /// </summary>
    public class Motion : IEnchantService {
        private Broadcaster broadcaster;
        private Galvezo.Character.Animation.Motion motion;
        private IDisposable disposable;
        private String motionName;
        private TimeSpan duration;
        /// <summary>
        /// The clip starts with a zero fade and receives shift. The timer completes once, after
        /// duration, and runs Complete; its emitted value is ignored.
        /// </summary>
        public Motion(Broadcaster broadcaster, TimeSpan shift, Galvezo.Character.Animation.Motion motion, String motionName, TimeSpan duration) {
            this.motionName = motionName;
            this.broadcaster = broadcaster;
            this.motion = motion;
            this.duration = duration;

            // モーションブレンドサービスの登録
            broadcaster.Subscribe<Motion>(this);

            // モーション
            motion.CrossFade(this.motionName, this.duration, TimeSpan.Zero, shift, 1f);

            // アニメーションしている時間後にモーションブレンド終了処理
            disposable = Observable.Timer(this.duration)
                .Subscribe(a => { }, Complete);
        }

        /// <summary>
        /// モーションブレンド終了処理で使用
        /// </summary>
        public void Finish() {
            // Disposing first stops the timer's completion from calling Complete a second time.
            if (disposable != null) {
                disposable.Dispose();
                disposable = null;
            }
            motion.CrossFadeToDefault();
            Complete();
        }

        // 完了処理
        private void Complete() {
            // モーションブレンドサービスの登録解除
            broadcaster.Unsubscribe<Motion>(this);
        }

        /// <summary>
        /// モーションブレンドサービスの中断
        /// </summary>
        public virtual void Cancel() {
            //モーションブレンドの中止
            Finish();
        }
    }
}
