/*
 * Holds a character's instantiated base model together with its animator, bone lookup, head and
 * hair transforms, and attachment instances. SetBaseModel must come first: it replaces any
 * previous model, resets its transform, fills the bone table by name, and keeps the model at its
 * parent's origin on each physics step. Attachments are instantiated under location transforms and
 * tracked by location. A cached renderer array, rebuilt after attachments or the base model
 * change, drives visibility. The last requested visibility is kept in isEnabled and applied again
 * when attachments are replaced.
 */
using System;
using System.Collections.Generic;

using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Galvezo.Character.Model {
    public class SkinnedModel : IModel {
        /// <summary>
        /// ベースとなるモデル
        /// </summary>
        public GameObject BaseModel { get; private set; }

        /// <summary>
        /// ベースモデルの拡大率
        /// </summary>
        public float BaseModelScale {
            get { return baseModelScale; }
            set { baseModelScale = value; }
        }
        /// <summary>
        /// Read when SetBaseModel sizes the new model, so it must be set before that call; changing
        /// it later does not rescale an existing model.
        /// </summary>
        protected float baseModelScale = 1f;

        /// <summary>
        /// ベースモデルのアニメーター
        /// </summary>
        public Animator BaseModelAnimator { get; private set; }

        /// <summary>
        /// 頭
        /// </summary>
        public Transform Head { get; private set; }

        /// <summary>
        /// 髪交換器
        /// </summary>
        public HairSwitcher Hair { get; private set; }

        /// <summary>
        /// Filled on first use by GetRenderers and reset to null whenever the set of child
        /// renderers can change.
        /// </summary>
        private Renderer[] renderers;

        protected readonly Dictionary<String, Transform> boneTransforms = new Dictionary<string, Transform>();

        /// <summary>
        /// Last value passed to SetRendererEnabled, applied again to newly created attachments.
        /// </summary>
        protected bool isEnabled = true;

        protected readonly Dictionary<SolteRex.Action.ModelPartsLocation, GameObject> attachmentInstances = new Dictionary<SolteRex.Action.ModelPartsLocation, GameObject>();


        /// <summary>
        /// ベースモデルを読み込む
        /// </summary>
        /// <param name="prefab">モデルプレハブ</param>
        public virtual void SetBaseModel(GameObject prefab, Transform parent) {
            DestroyBaseModel();
            BaseModel = this.CreateModel(prefab.name, prefab, parent);
            var trans = BaseModel.transform;
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            // Example: a BaseModelScale of 1.2 gives a local scale of (1.2, 1.2, 1.2).
            trans.localScale = UnityEngine.Vector3.one * BaseModelScale;

            BaseModelAnimator = BaseModel.GetComponent<Animator>();
            this.SetupBoneTransforms(BaseModel.transform);
            BaseModel.FixedUpdateAsObservable()
                .Subscribe(_ => {
                    // Animator の Root Motion の影響で項目移動する対策
                    // Model の ScaleChange を正しくすると Root を中心に拡大してしまい移動ダメだから
                    BaseModel.transform.localPosition = UnityEngine.Vector3.zero;
                });
        }

        /// <summary>
        /// 指定した部位の付随するモデルの描画を切り替えを行う
        /// </summary>
        /// <param name="isEnabled">trueならば描画、falseなら非描画</param>
        /// <param name="location">対象の部位</param>
        public void SetAttachmentRendererEnabled(bool isEnabled, SolteRex.Action.ModelPartsLocation location) {
            foreach (var it in attachmentInstances) {
                if (!it.Key.Equals(location)) {
                    continue;
                }
                // Only a Renderer on the attachment's root object is toggled; renderers on its
                // children keep their state.
                var renderer = it.Value.GetComponent<Renderer>();
                if (renderer != null) {
                    renderer.enabled = isEnabled;
                }
            }
        }

        /// <summary>
        /// この３Ｄモデルに付随するパーツを設定する
        /// </summary>
        public void SetAttachmentParts(AttachmentParts[] parts) {
            foreach (var it in attachmentInstances) {
                if (it.Value != null) {
                    // DestroyImmediate removes the old attachments at once, before the renderer
                    // cache is cleared and rebuilt, so the new cache holds no destroyed renderers.
                    UnityEngine.GameObject.DestroyImmediate(it.Value);
                }
            }
            attachmentInstances.Clear();
            renderers = null;

            ApplyAttachmentParts(parts);
            // Applying the stored visibility again rebuilds the renderer cache and makes the new
            // attachments match the rest of the model.
            SetRendererEnabled(isEnabled);
        }

        private void ApplyAttachmentParts(AttachmentParts[] parts) {
            if (parts == null) {
                return;
            }

            foreach (var part in parts) {
                // The base LocationTransform returns the model root for every location, so
                // attachments end up inside the base model and are picked up by GetRenderers.
                // Dictionary.Add throws if two parts share a location.
                var partsTransform = LocationTransform(part.Location);
                var instance = CreateModel(part.Object.name, part.Object, partsTransform);
                instance.transform.localPosition = UnityEngine.Vector3.zero;
                instance.transform.localRotation = UnityEngine.Quaternion.identity;
                attachmentInstances.Add(part.Location, instance);

            }
        }

        /// <summary>
        /// ３Ｄモデルの表示を切り替える
        /// </summary>
        /// <param name="isEnabled">trueならば表示にする、falseなら非表示にする。</param>
        public virtual void SetRendererEnabled(bool isEnabled) {
            this.isEnabled = isEnabled;
            foreach (var renderer in GetRenderers()) {
                renderer.enabled = isEnabled;
            }
        }

        public virtual Renderer[] GetRenderers() {
            if (renderers == null) {
                // Passing true includes renderers on inactive objects, so hidden parts are toggled
                // too; BaseModel must be set or this throws.
                renderers = BaseModel.GetComponentsInChildren<Renderer>(true);
            }
            return renderers;
        }

        protected GameObject CreateModel(string name, GameObject prefab, Transform parent) {
            var model = GameObject.Instantiate(prefab);
            if (parent != null) {
                // Setting transform.parent keeps the world position, which is why callers reset
                // the local position and rotation afterwards.
                model.transform.parent = parent;
            }
            // The given name replaces the name Unity gives the instance, which ends with
            // "(Clone)".
            model.name = name;
            return model;
        }

        protected Transform FindBoneTransform(String name) {
            Transform transform = null;
            if (!boneTransforms.TryGetValue(name, out transform)) {
                return null;
            }
            return transform;
        }

        /// <summary>
        /// ボーンのTransforms
        /// </summary>
        /// <param name="tr"></param>
        protected void SetupBoneTransforms(Transform tr) {
            // GetComponentsInChildren includes the root itself, hence the skip below, and leaves
            // out inactive objects, which therefore cannot be found by name. Bone names must be
            // unique, or Add throws.
            var trans = BaseModel.GetComponentsInChildren<Transform>();
            foreach (var t in trans) {
                if (t == BaseModel.transform) {
                    continue;
                }
                boneTransforms.Add(t.name, t);
                // The head matches "head" in any letter case; the hair root is the last transform
                // whose name ends with "_hair".
                if (t.name.ToLower() == "head") {
                    Head = t.transform;
                }
                else if (t.name.EndsWith("_hair")) {
                    Hair = new HairSwitcher(t.gameObject);
                }
            }
        }

        /// <summary>
        /// ベースモデルを破棄する
        /// </summary>
        public virtual void DestroyBaseModel() {
            if (BaseModel != null) {
                GameObject.DestroyImmediate(BaseModel);
                BaseModel = null;
            }
            // The caches are cleared even when no model exists, so a following SetBaseModel starts
            // from an empty bone table.
            renderers = null;
            boneTransforms.Clear();
            Head = null;
        }

        /// <summary>
        /// 部位の種類からTransformを取得する
        /// </summary>
        /// <param name="location">部位</param>
        /// <returns>部位のTransform</returns>
        protected virtual Transform LocationTransform(SolteRex.Action.ModelPartsLocation location) {
            // Any location maps to the model root here; subclasses can override this to return a
            // bone instead.
            return BaseModel.transform;
        }
    }
}
