/*
 * Loads skill-card materials by icon ID through one shared cache loader. The ID's string form plus
 * "_mat" names the bundle under materials/skillcard/, and the same name plus ".mat" names the
 * asset. Clear drops every cached entry, and Compress drops only those no longer referenced. The
 * batch method waits for every load before emitting a single Unit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using SolteRex;
using UniRx;

namespace Galvezo.Asset
{
    /// <summary>
    /// スキルカードマテリアルのキャッシュ付きアセットローダー
    /// </summary>
    public class SkillCardMaterialLoader
    {
        private static readonly string prefix = "materials/skillcard/";
        private static readonly string suffix = "_mat";
        private static readonly string extension = ".mat";
        private static CacheLoader<Material> loader = new CacheLoader<Material>(30);

        /// <summary>
        /// キャッシュを全て破棄する
        /// </summary>
        public static void Clear()
        {
            loader.Clear();
        }

        /// <summary>
        /// 参照のないキャッシュを破棄する
        /// </summary>
        public static void Compress()
        {
            loader.Compress();
        }

        public static IObservable<Material> LoadMaterialAsync(IconID iconId)
        {
            var resourceName = iconId + suffix;
            return loader.LoadAsync(new AssetBundlePath(prefix + resourceName), new AssetPath(resourceName + extension, true));
        }

        public static IObservable<Unit> LoadMaterialsAsync(IEnumerable<IconID> iconIds)
        {
            // Distinct relies on IconID equality. IDs whose Value is null or empty are removed
            // before any load starts.
            return iconIds.Distinct()
                .Where(x => !string.IsNullOrEmpty(x.Value))
                .Select(LoadMaterialAsync)
                .WhenAll()
                .Select(_ => Unit.Default);
        }
    }
}
