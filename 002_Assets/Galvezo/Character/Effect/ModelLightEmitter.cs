/*
 * Temporarily overrides shader colors on a model's material instances and later puts the previous
 * colors back. Each emit reads the current color values and writes the new ones. It then pushes a
 * restorer onto a stack kept per target instance ID; the restorer holds a finish time and closures
 * that write the old values back, and the returned Guid identifies that entry. Update, when some
 * caller runs it, pops expired top entries and runs their closures, while Stop and StopAll restore
 * or drop entries early. Each restorer captures whatever colors were current when it was pushed,
 * so restoring from the top down brings back the colors from before the first emit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Galvezo.Character.Effect {
    public static class ModelLightEmitter {
        /// <summary>
        /// Shader property IDs are resolved once in the static constructor, so every emit looks up
        /// colors by integer rather than by name.
        /// </summary>
        private static readonly int addColorPropertyId;
        private static readonly int blendOutlineColorPropertyId;

        /// <summary>
        /// Maps a target's GetInstanceID value to its restorer stack; a stack is created on the
        /// first emit for a target and dropped by Update once it is empty.
        /// </summary>
        private static Dictionary<int, ColorRestorerStack> setterStack = new Dictionary<int, ColorRestorerStack>();

        static ModelLightEmitter() {
            addColorPropertyId = Shader.PropertyToID("_Add_color");
            blendOutlineColorPropertyId = Shader.PropertyToID("_Blend_outline_color");
        }

        public static void Update() {
            // Only the top restorer of each stack is checked, and at most one per target is popped
            // per call, so an expired entry below a live one waits until the entries above it are
            // gone. Example: an emit at Time.time 10 with a 0.5 second span has finishTime 10.5
            // and is restored on the first Update after 10.5.
            foreach (var stack in setterStack.Values) {
                if (stack.Count == 0) continue;

                if (stack.Peek().finishTime < Time.time) {
                    var restorer = stack.Pop();
                    for (int i = 0; i < restorer.callbacks.Count; i++) {
                        restorer.callbacks[i]();
                    }
                }
            }

            // The dictionary is rebuilt here instead of removing keys inside the loop above,
            // because a Dictionary cannot be changed while its Values are being enumerated; a
            // target whose stack was emptied gets a fresh stack on its next emit.
            setterStack = (
                from x in setterStack
                where x.Value.Count != 0
                select x).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// キャラクターのモデルを指定した色で点滅させる
        /// </summary>
        /// <param name="characterModel">点滅させるキャラクター</param>
        /// <param name="span">点滅させる時間</param>
        /// <param name="addColor">点滅の加算色</param>
        /// <param name="blendOutlineColor">点滅の輪郭線の色</param>
        /// <returns>エミットしたものを停止するためのID</returns>
        public static Guid EmitCharacterModel(Model.IModel characterModel, TimeSpan span, Color addColor, Color blendOutlineColor) {
            // A model whose base object is not loaded gets Guid.Empty and nothing is pushed; the
            // model-based Stop overload also returns early in that case.
            if (characterModel.BaseModel == null) {
                return Guid.Empty;
            }

            var targetInstanceId = characterModel.BaseModel.GetInstanceID();
            if (!setterStack.ContainsKey(targetInstanceId)) {
                setterStack.Add(targetInstanceId, new ColorRestorerStack());
            }

            var restorer = new ColorRestorer();
            restorer.finishTime = Time.time + (float)span.TotalSeconds;

            // Renderer.materials yields this renderer's own material instances, so shared material
            // assets are not changed; only materials exposing both properties are changed and
            // remembered.
            var renderers = characterModel.GetRenderers().ToArray();
            for (int i = 0; i < renderers.Length; i++) {
                for (int j = 0; j < renderers[i].materials.Length; j++) {
                    var material = renderers[i].materials[j];
                    if (material.HasProperty(addColorPropertyId) && material.HasProperty(blendOutlineColorPropertyId)) {
                        // The current values are read before overwriting so the closure below
                        // writes back exactly what was there, which may itself be a color set by
                        // an earlier emit that is still active.
                        var currentAddColor = material.GetColor(addColorPropertyId);
                        var currentBlendOutlineColor = material.GetColor(blendOutlineColorPropertyId);

                        material.SetColor(addColorPropertyId, addColor);
                        material.SetColor(blendOutlineColorPropertyId, blendOutlineColor);

                        restorer.callbacks.Add(() => {
                            material.SetColor(addColorPropertyId, currentAddColor);
                            material.SetColor(blendOutlineColorPropertyId, currentBlendOutlineColor);
                        });
                    }
                }
            }
            // A restorer is pushed even when no material matched, so the caller still gets an ID,
            // but restoring it changes nothing.
            return setterStack[targetInstanceId].Push(restorer);
        }

        /// <summary>
        /// キャラクターのモデルを指定した色で点滅させる
        /// </summary>
        /// <param name="characterModel">点滅させるキャラクター</param>
        /// <param name="span">点滅させる時間</param>
        /// <param name="color">点滅の色</param>
        /// <returns>エミットしたものを停止するためのID</returns>
        public static Guid EmitCharacterModel(Model.IModel characterModel, TimeSpan span, Color color) {
            if (characterModel.BaseModel == null) {
                return Guid.Empty;
            }

            // Only the add color property is overridden here, and renderers are collected with
            // GetComponentsInChildren on the base object rather than through the model's own
            // renderer list.
            return EmitModel(characterModel.BaseModel, span, color, addColorPropertyId);
        }

        /// <summary>
        /// 配置物の原型の色を変える
        /// </summary>
        /// <param name="obstacleObject">色を変える配置物の原型</param>
        /// <param name="span">色を変える時間</param>
        /// <param name="color">色を変える色</param>
        /// <returns>エミットしたものを停止するためのID</returns>
        public static Guid EmitObstacleModel(GameObject obstacleObject, TimeSpan span, Color color) {
            if (obstacleObject == null) {
                return Guid.Empty;
            }

            // Obstacles are keyed by the object's own instance ID, while the public Stop and
            // StopAll take a model and look up its base object's ID.
            return EmitModel(obstacleObject, span, color, addColorPropertyId);
        }

        /// <summary>
        /// 指定するゲームオブジェクトの色を変える
        /// </summary>
        /// <param name="obj">色を変える対象のゲームオブジェクト</param>
        /// <param name="span">色を変える時間</param>
        /// <param name="color">色を変える色</param>
        /// <param name="propertyId">プロパティID</param>
        /// <returns>エミットしたものを停止するためのID</returns>
        public static Guid EmitModel(GameObject obj, TimeSpan span, Color color, int propertyId) {
            // No null check is made here; both callers return Guid.Empty for a missing target
            // before reaching this line.
            var targetInstanceId = obj.GetInstanceID();
            if (!setterStack.ContainsKey(targetInstanceId)) {
                setterStack.Add(targetInstanceId, new ColorRestorerStack());
            }

            var restorer = new ColorRestorer();
            restorer.finishTime = Time.time + (float)span.TotalSeconds;

            var renderers = obj.GetComponentsInChildren<Renderer>().ToArray();
            for (int i = 0; i < renderers.Length; i++) {
                for (int j = 0; j < renderers[i].materials.Length; j++) {
                    var material = renderers[i].materials[j];
                    // Any material exposing propertyId is changed, so the same restore mechanism
                    // works for whichever color property ID is passed in.
                    if (material.HasProperty(propertyId)) {
                        var currentColor = material.GetColor(propertyId);
                        material.SetColor(propertyId, color);

                        restorer.callbacks.Add(() => {
                            material.SetColor(propertyId, currentColor);
                        });
                    }
                }
            }
            return setterStack[targetInstanceId].Push(restorer);
        }

        /// <summary>
        /// 指定したエミットを停止する
        /// </summary>
        /// <param name="characterModel">キャラクターの３Ｄモデル</param>
        /// <param name="guid">エミットしたもの</param>
        public static void Stop(Model.IModel characterModel, Guid guid) {
            if (characterModel.BaseModel == null) {
                return;
            }

            var targetInstanceId = characterModel.BaseModel.GetInstanceID();
            Stop(targetInstanceId, guid);
        }

        /// <summary>
        /// 指定したプロパティを走らせるものをゲームオブジェクトから停止する
        /// </summary>
        /// <param name="instanceId">対象のゲームオブジェクトのインスタンスID</param>
        /// <param name="guid">エミットしたものに対して発行されたID</param>
        private static void Stop(int instanceId, Guid guid) {
            // Unknown targets and IDs not found in the stack are ignored.
            if (!setterStack.ContainsKey(instanceId)) {
                return;
            }

            var count = setterStack[instanceId].Count;
            if (count > 0) {
                var index = setterStack[instanceId].FindIndex(guid);
                if (index < 0) {
                    return;
                }

                // When the ID is at the last index, its closures run after removal and write back
                // the colors captured when it was pushed; an entry at a lower index is removed
                // without running its closures, so the materials keep their current colors.
                if (count - 1 == index) {
                    var restorer = setterStack[instanceId].Remove(guid);
                    for (int i = 0; i < restorer.callbacks.Count; i++) {
                        restorer.callbacks[i]();
                    }
                }
                else {
                    setterStack[instanceId].Remove(guid);
                }
            }
        }

        public static void StopAll(Model.IModel characterModel) {
            if (characterModel.BaseModel == null) {
                return;
            }

            var targetInstanceId = characterModel.BaseModel.GetInstanceID();
            StopAll(targetInstanceId);
        }

        private static void StopAll(int instanceId) {
            if (!setterStack.ContainsKey(instanceId)) {
                return;
            }

            // The restorer returned by Zero has its closures run, writing back the colors that
            // restorer captured.
            var current = setterStack[instanceId].Zero();
            for (int i = 0; i < current.callbacks.Count; i++) {
                current.callbacks[i]();
            }
        }
    }
}
