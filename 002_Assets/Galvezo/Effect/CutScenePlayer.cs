/*
 * Instantiates a named Spine cut scene under a configured parent, looking it up in an
 * inspector-set list, and reports completion through a callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galvezo.Effect
{
    public class CutScenePlayer : MonoBehaviour
    {
        [SerializeField]
        private Transform parent;

        [SerializeField]
        private List<CutScene> cutScenes = new List<CutScene>();

        /// <summary>
        /// Returns null for an unknown name, and the first match wins when names are duplicated.
        /// When destroyed is false, the caller owns the returned object.
        /// </summary>
        public GameObject Play(string name, Action<Spine.Unity.SkeletonGraphic> onComplete, bool destroyed = true) {
            var cutScene = cutScenes.FirstOrDefault(x => x.cutSceneName == name);
            if (cutScene == null) {
                return null;
            }
            var spine = GameObject.Instantiate(cutScene.spinePrefab);
            // Passing false keeps the prefab's local position, rotation and scale under the
            // parent.
            spine.transform.SetParent(parent, false);
            spine.AnimationState.Complete += _ => {
                if (onComplete != null) onComplete(spine);
                if (destroyed) Destroy(spine.gameObject);
            };
            return spine.gameObject;
        }
    }
}
