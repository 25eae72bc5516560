/*
 * Loads character models with their animation controllers and hands each built model and motion to
 * a callback. ModelService builds one query per source: it generates the base model, then loads
 * its animations. It then creates an Avatar.Model under the given parent with renderers hidden,
 * plus a Motion initialized from the model's animator. ModelLoader holds the subscription for one
 * load at a time, and starting a new load disposes the previous one. For a batch, it raises
 * OnCompletedAll with the stored default index once all sources have finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UniRx;
using UnityEngine;

using Galvezo.Character.Animation;
using Galvezo.Character.Model;

namespace Galvezo.Character {
    /// <summary>
    /// キャラクターの格好の読み込み中にアタッチ可能にするのに使う
    /// </summary>
    public class ModelLoader : IDisposable {
        public event Action<int> OnCompletedAll = (int index) => {};

        /// <summary>
        /// Read only when a batch completes; LoadModel leaves it unchanged.
        /// </summary>
        private int defaultIndex = 0;
        private IDisposable loadingModel = null;
        private Transform baseModelParent;

        public ModelLoader(Transform baseModelParent) {
            this.baseModelParent = baseModelParent;
        }

        public void Dispose() {
            if (loadingModel != null) {
                loadingModel.Dispose();
                loadingModel = null;
            }
        }

        /// <summary>
        /// 読み込むキャラクターの格好を設定する
        /// </summary>
        /// <param name="defaultIndex">デフォルトのインデックス</param>
        /// <param name="sources">読み込むキャラクターの格好</param>
        /// <param name="onCompleted">読み込んだ時に呼ばれる</param>
        public void LoadModels(int defaultIndex, Dictionary<int, CharacterSource> sources, Action<int, IModel, Animation.Motion> onCompleted) {
            // The index is stored before Dispose, which only touches the subscription, so this
            // value is the one Complete reports.
            this.defaultIndex = defaultIndex;
            Dispose();
            // WhenAll emits once after every source has loaded, and OnCompletedAll fires then;
            // each per-source onCompleted has already run as its own load finished.
            this.loadingModel = ModelService
                .LoadAsync(baseModelParent, sources, onCompleted)
                .Subscribe(_ => {
                    Complete();
                });
        }

        /// <summary>
        /// 対象のモデルの読み込みを開始する
        /// </summary>
        /// <param name="source">対象のキャラクターの格好</param>
        /// <param name="onCompleted">読み込んだ時に呼ばれる</param>
        public void LoadModel(CharacterSource source, Action<IModel, Animation.Motion> onCompleted) {
            Dispose();
            // Subscribe is called only to start the load; the callback runs inside the query, and
            // OnCompletedAll is not raised.
            this.loadingModel = ModelService.LoadAsync(baseModelParent, source, onCompleted).Subscribe();
        }

        /// <summary>
        /// 読み込みを終了する
        /// </summary>
        public void Complete() {
            OnCompletedAll(defaultIndex);
        }
    }

    public static class ModelService {
        public static System.IObservable<UniRx.Unit> LoadAsync(Transform baseModelParent, CharacterSource source, Action<IModel, Animation.Motion> onCompleted) {
            return GetLoadQuery(source.BaseModel, source.Motions)
                .Select(data => {
                    var model = new Avatar.Model();
                    model.SetBaseModel(data.baseModel, baseModelParent);
                    // Renderers start hidden, so the caller decides when the loaded model appears.
                    model.SetRendererEnabled(false);
                    var motion = new Animation.Motion();
                    // This single-source path names the motion after source.BaseModel, while the
                    // batch path in Complete uses the generated object's name.
                    motion.Initialize(model.BaseModelAnimator, data.anims, source.BaseModel);

                    onCompleted(model, motion);
                    return UniRx.Unit.Default;
                });
        }

        public static System.IObservable<UniRx.Unit> LoadAsync(Transform baseModelParent, Dictionary<int, CharacterSource> sources, Action<int, IModel, Animation.Motion> onCompleted) {
            var sourceQueries = sources
                .Select(x => {
                    return GetLoadQuery(x.Value.BaseModel, x.Value.Motions)
                        .Select(data => {
                            return Complete(baseModelParent, x.Key, data, onCompleted);
                        });
                });

            // onCompleted receives each source's dictionary key as its number.
            return Observable.WhenAll(sourceQueries);
        }

        private static System.IObservable<ApplyingModel> GetLoadQuery(string baseModelName, Dictionary<string, string> motions) {
            return Avatar.EquipmentTailor
                .GanerateBaseModelAsync(baseModelName)
                .SelectMany(baseModel => {
                    // The animation load starts only after the base model is generated, and the
                    // result selector pairs both results into one ApplyingModel.
                    return Asset.AnimationLoader.LoadAsync(motions);
                }, (baseModel, anims) => new ApplyingModel{ baseModel = baseModel, anims = anims });
        }

        private static UniRx.Unit Complete(Transform baseModelParent, int number, ApplyingModel data, Action<int, IModel, Animation.Motion> onCompleted) {
            var model = new Avatar.Model();
            model.SetBaseModel(data.baseModel, baseModelParent);
            model.SetRendererEnabled(false);
            var motion = new Animation.Motion();
            motion.Initialize(model.BaseModelAnimator, data.anims, data.baseModel.name);

            onCompleted(number, model, motion);
            return UniRx.Unit.Default;
        }

        /// <summary>
        /// 生成したもろもろを保持するクラス
        /// </summary>
        private class ApplyingModel {
            public GameObject baseModel;
            public Dictionary<string, RuntimeAnimatorController> anims;
        }
    }
}
