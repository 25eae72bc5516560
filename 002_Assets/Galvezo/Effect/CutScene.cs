/*
 * Pairs a cut-scene name with the Spine prefab that CutScenePlayer instantiates for it.
 */
using System;
using UnityEngine;

namespace Galvezo.Effect
{
    [Serializable]
    public class CutScene
    {
        public string cutSceneName;
        public Spine.Unity.SkeletonGraphic spinePrefab;
    }
}
