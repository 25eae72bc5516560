/*
 * Tints the character model for an enchant. Construction registers with the broadcaster, has
 * ModelLightEmitter emit the given colors for duration, and starts a timer that calls Cancel.
 * Cancel unregisters and disposes the timer. It does not touch the model's colors, since the
 * emitter call was already given the duration.
 */
using System;
using Galvezo.Character;
using Galvezo.Character.Effect;
using Galvezo.Character.Model;
using Galvezo.UniRxExtension;
using UniRx;
using UnityEngine;

namespace Galvezo.Battle.Enchant {
    /// <summary>
    /// モデルカラーチェンジサービス
    /// </summary>
    public class ModelColorChanger : IEnchantService {
        private Broadcaster broadcaster;
        private IModel model;
        private IObservable<TimeSpan> updatable;
        private IDisposable disposable;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="broadcaster">エンチャント用情報</param>
        /// <param name="model">モデル</param>
        /// <param name="updatable">フレーム更新</param>
        public ModelColorChanger(Broadcaster broadcaster, IModel model, TimeSpan duration, IObservable<TimeSpan> updatable, Color addColor, Color blendOutlineColor) {
            this.broadcaster = broadcaster;
            this.model = model;

            // モデルカラーチェンジサービスの登録
            this.broadcaster.Subscribe<ModelColorChanger>(this);

            ModelLightEmitter.EmitCharacterModel(model, duration, addColor, blendOutlineColor);

            // When the timer fires, Cancel disposes this subscription from inside its own callback
            // and clears the field, so a second Cancel skips the dispose step.
            disposable = updatable.ToTimer(duration).Subscribe(_ => Cancel());
        }

        /// <summary>
        /// モデルカラーチェンジサービスの中断
        /// </summary>
        public void Cancel() {
            // モデルカラーチェンジサービスの登録解除
            broadcaster.Unsubscribe<ModelColorChanger>(this);

            if (disposable != null) {
                disposable.Dispose();
                disposable = null;
            }
        }
    }
}
