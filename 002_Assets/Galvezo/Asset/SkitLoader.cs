/*
 * Preloads skit assets. Background, character and scene sprites come from bundles under skit/
 * through a shared sprite cache, while voice and BGM go through SoundLoader. Each single-name
 * method builds its request from a path format or a sound category. Each batch overload drops null
 * or empty names, removes duplicates, starts all loads together and emits one Unit once all have
 * finished. Clear and Compress act only on the sprite cache.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using System.Linq;

namespace Galvezo.Asset
{
    public static class SkitLoader
    {
        private static CacheLoader<Sprite> spriteLoader = new CacheLoader<Sprite>(20);
        /// <summary>
        /// Every sprite asset is named after the lowercased ID with ".png" appended.
        /// </summary>
        private static readonly string ExtensionFormat = "{0}.png";
        private static readonly string BackgroundAssetBundlePath = "skit/background/{0}";
        private static readonly string CharacterAssetBundlePath = "skit/character/{0}";
        private static readonly string SceneAssetBundlePath = "skit/scene/{0}";

        public static void Clear()
        {
            spriteLoader.Clear();
        }
        public static void Compress()
        {
            spriteLoader.Compress();
        }

        public static IObservable<Sprite> LoadAsync(string id, string assetBundlePathFormat)
        {
            // e.g. "Hero" with the background format gives bundle "skit/background/hero" and asset
            // "hero.png". A null id throws here. The batch methods run Distinct before
            // lowercasing, so "Hero" and "hero" each send a request for that same path.
            id = id.ToLower();
            var path = new AssetBundlePath(string.Format(assetBundlePathFormat, id));
            var extention = new AssetPath(string.Format(ExtensionFormat, id), true);
            return spriteLoader.LoadAsync(path, extention);
        }

        public static IObservable<Unit> LoadBackgroundAsync(IEnumerable<string> names)
        {
            return names.Where(x => !string.IsNullOrEmpty(x))
                .Distinct()
                .Select(LoadBackgroundAsync)
                .WhenAll()
                .Select(x => Unit.Default);
        }

        public static IObservable<Sprite> LoadBackgroundAsync(string name)
        {
            return LoadAsync(name, BackgroundAssetBundlePath);
        }

        public static IObservable<Unit> LoadCharacterAsync(IEnumerable<string> names)
        {
            return names.Where(x => !string.IsNullOrEmpty(x))
                .Distinct()
                .Select(LoadCharacterAsync)
                .WhenAll()
                .Select(x => Unit.Default);
        }


        public static IObservable<Sprite> LoadCharacterAsync(string name)
        {
            return LoadAsync(name, CharacterAssetBundlePath);
        }

        public static IObservable<Unit> LoadSceneAsync(IEnumerable<string> names)
        {
            return names.Where(x => !string.IsNullOrEmpty(x))
                .Distinct()
                .Select(LoadSceneAsync)
                .WhenAll()
                .Select(x => Unit.Default);
        }

        public static IObservable<Sprite> LoadSceneAsync(string name)
        {
            return LoadAsync(name, SceneAssetBundlePath);
        }

        /// <summary>
        /// Voice and BGM names are passed to SoundLoader unchanged, with no lowercasing or path
        /// format.
        /// </summary>
        public static IObservable<Unit> LoadVoiceAsync(IEnumerable<string> names)
        {
            return names.Where(x => !string.IsNullOrEmpty(x))
                .Distinct()
                .Select(LoadVoiceAsync)
                .WhenAll()
                .Select(x => Unit.Default);
        }

        public static IObservable<Unit> LoadVoiceAsync(string name)
        {
            return SoundLoader.LoadAsync(SoundLoader.ResourceCategory.Voice, name, SoundPurpose.SkitVoice);
        }

        public static IObservable<Unit> LoadBgmAsync(IEnumerable<string> names)
        {
            return names.Where(x => !string.IsNullOrEmpty(x))
                .Distinct()
                .Select(LoadBgmAsync)
                .WhenAll()
                .Select(x => Unit.Default);
        }

        public static IObservable<Unit> LoadBgmAsync(string name)
        {
            return SoundLoader.LoadAsync(SoundLoader.ResourceCategory.Bgm, name, SoundPurpose.BGM);
        }


    }
}
