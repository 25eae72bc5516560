/*
 * Loads avatar model and weapon prefabs through one cache of capacity 30 that both kinds share.
 * Models resolve to bundle "models/avatar/<name>" with symbolic asset "<name>.prefab". Weapons use
 * bundle "models/avatar/weapons/<name>" with a full project asset path. LoadModelsAsync preloads
 * many models and only signals completion.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UniRx;
using UnityEngine;

namespace Galvezo.Asset {
    public static class AvatarLoader {
        private static readonly string prefix    = "models/avatar/";
        private static readonly string extension = ".prefab";

        private static CacheLoader<GameObject> loader = new CacheLoader<GameObject>(30);

        public static void Clear() {
            loader.Clear();
        }

        public static void Compress() {
            loader.Compress();
        }
        /// <summary>
        /// Unlike LoadModelAsync, the asset path here is passed without isSymbol, spelled out under
        /// Assets/Galvezo/Models/Avatar/Weapons/.
        /// </summary>
        public static IObservable<GameObject> LoadWeaponAsync(string modelName)
        {
            var assetBundlePath = new AssetBundlePath("models/avatar/weapons/" + modelName);
            var assetPath = new AssetPath("Assets/Galvezo/Models/Avatar/Weapons/" + modelName + ".prefab");
            return loader.LoadAsync(assetBundlePath, assetPath);
        }

        public static IObservable<GameObject> LoadModelAsync(string modelName) {
            return loader.LoadAsync(new AssetBundlePath(prefix + modelName), new AssetPath(modelName + extension, isSymbol: true));
        }

        /// <summary>
        /// Repeated names and null or empty names are skipped, so each distinct model is requested
        /// once per call; the Unit carries no models.
        /// </summary>
        public static IObservable<Unit> LoadModelsAsync(IEnumerable<string> modelNames) {
            var tasks =
                modelNames.Distinct().Where(x => !string.IsNullOrEmpty(x)).Select(LoadModelAsync);
            return tasks.WhenAll().Select(_ => Unit.Default);
        }
    }
}
