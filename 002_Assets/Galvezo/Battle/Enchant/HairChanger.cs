/*
 * Switches the model's hair to the shaved type for an enchant's duration. Construction registers
 * with the broadcaster, swaps the hair and starts a timer from updatable that calls Cancel. Cancel
 * unregisters, restores normal hair and disposes the timer, so an early Cancel also drops the
 * pending timer.
 */
using System;
using Galvezo.Character;
using Galvezo.Character.Model;
using Galvezo.UniRxExtension;
using UniRx;
using UnityEngine;

namespace Galvezo.Battle.Enchant
{
    /// <summary>
    /// ヘアーの変更サービス
    /// </summary>
    public class HairChanger : IEnchantService
    {
        private Broadcaster broadcaster;
        private IModel model;
        private IObservable<TimeSpan> updatable;
        private IDisposable disposable;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="broadcaster">エンチャント用情報</param>
        /// <param name="model">モデル</param>
        /// <param name="duration">効果時間</param>
        /// <param name="updatable">フレーム更新</param>
        public HairChanger(Broadcaster broadcaster, IModel model, TimeSpan duration, IObservable<TimeSpan> updatable)
        {
            this.broadcaster = broadcaster;
            this.model = model;

            // ヘアーチェンジサービスの登録
            this.broadcaster.Subscribe<HairChanger>(this);

            model.Hair.Switch(PartsSlot.HairType.Type.HairShaved);
            // When the timer fires, Cancel disposes the very subscription that invoked it and
            // clears the field, so a later Cancel skips the dispose step.
            disposable = updatable.ToTimer(duration).Subscribe(_ => Cancel());
        }

        /// <summary>
        /// ヘアーの変更サービスの中断
        /// </summary>
        public void Cancel()
        {
            // ヘアーチェンジサービスの登録解除
            broadcaster.Unsubscribe<HairChanger>(this);

            model.Hair.Switch(PartsSlot.HairType.Type.Hair);
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
        }
    }
}
