/*
 * Loads animator controllers through a cache of capacity 50. Each file name maps to bundle
 * "animations/<name>" and symbolic asset "<name>.controller". Callers can load one name, load a
 * keyed batch whose results come back under the same keys, or load a list of names just to warm
 * the cache. Clear and Compress pass straight to the cache.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UniRx;
using UnityEngine;

namespace Galvezo.Asset {
    public static class AnimationLoader {
        private static readonly string prefix    = "animations/";
        private static readonly string extension = ".controller";

        private static CacheLoader<RuntimeAnimatorController> loader = new CacheLoader<RuntimeAnimatorController>(50);

        public static void Clear() {
            loader.Clear();
        }

        public static void Compress() {
            loader.Compress();
        }

        /// <summary>
        /// The keys are read back from names after the loads finish. Pairing keys[i] with xs[i]
        /// relies on names enumerating its pairs and its Keys in the same order, and on WhenAll
        /// keeping source order. Example: {"idle": "a", "run": "b"} yields {"idle": controller of
        /// "a", "run": controller of "b"}. Two keys with the same file name each still get an
        /// entry.
        /// </summary>
        public static IObservable<Dictionary<string, RuntimeAnimatorController>> LoadAsync(Dictionary<string, string> names) {
            var tasks = names.Select(LoadAsync);
            return tasks.WhenAll().Select(xs => {
                var keys = names.Keys.ToArray();
                var result = new Dictionary<string, RuntimeAnimatorController>();
                for (var i = 0; i < keys.Length; i++) {
                    result.Add(keys[i], xs[i]);
                }
                return result;
            });
        }

        public static IObservable<RuntimeAnimatorController> LoadAsync(KeyValuePair<string, string> motion) {
            var fileName = motion.Value;
            return loader.LoadAsync(new AssetBundlePath(prefix + fileName), new AssetPath(fileName + extension , isSymbol: true));
        }

        /// <summary>
        /// Duplicates and null or empty names are dropped before loading. The emitted Unit only
        /// signals that every load has finished; the loaded controllers themselves are not passed
        /// on.
        /// </summary>
        public static IObservable<Unit> LoadAsync(IEnumerable<string> motions) {
            var tasks =
                motions.Distinct().Where(x => !string.IsNullOrEmpty(x)).Select(motion =>
                    loader.LoadAsync(new AssetBundlePath(prefix + motion), new AssetPath(motion + extension, isSymbol: true))
                );
            return tasks.WhenAll().Select(_ => Unit.Default);
        }
    }
}
