/*
 * Runs the viewer's startup loading as one observable chain: the asset bundle manifest first, then
 * locator data for the map viewer, then effect initialisation, then sound. It also builds
 * selectable name lists from bundle names in the manifest and from locator settings. Manifest is
 * assigned only when the manifest step succeeds. MapNames, CutInNames and the sound step read it,
 * so they need LoadAsync to have got past that step. The other helpers hand scene loading, skill
 * settings and cut-in data on to their own loaders.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using Galvezo.Asset.AssetBundle;
using Galvezo.Models;
using Galvezo.Utility;
using Galvezo.Network;
using Galvezo.Asset;
using SolteRex;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using Galvezo.Utility.Config;

namespace Galvezo.Viewer
{
    public static class Loader
    {
        /// <summary>
        /// Null until LoadManifestAsync emits. It is then kept for the rest of the program's life.
        /// </summary>
        public static AssetBundleManifest Manifest { get; private set; }

        /// <summary>
        /// Map bundles directly under the map folder, with the prefix removed: "models/map/forest"
        /// becomes "forest", while "models/map/objects/tree" is skipped.
        /// </summary>
        public static string[] MapNames =>
            Manifest.GetAllAssetBundles()
                .Where(x => x.StartsWith("models/map/") && !x.StartsWith("models/map/objects/"))
                .Select(x => x.Remove(0, "models/map/".Length))
                .ToArray();
        public static string[] CharacterIds => Singleton<Locator>.Instance.Character.GetAllSetting().Select(x => x.id).ToArray();
        public static string[] EnemyIds => Singleton<Locator>.Instance.Enemy.GetAllSetting().Select(x => x.id).ToArray();
        public static SolteRex.AppearanceId[] CharacterAppearanceIds => Singleton<Locator>.Instance.Character.GetAllAppearance().Select(x => x.id).ToArray();
        public static SolteRex.AppearanceId[] EnemyAppearanceIds => Singleton<Locator>.Instance.Enemy.GetAllAppearance().Select(x => x.id).ToArray();
        /// <summary>
        /// Cut-in bundles whose name contains "bg" anywhere are dropped. The "_moji" and "_chara"
        /// variants fold into one entry, so "cutin/skill/a_moji" and "cutin/skill/a_chara" both
        /// become "a" after Distinct and prefix removal. Replace removes every occurrence of the
        /// suffix text, not only the one at the end.
        /// </summary>
        public static string[] CutInNames
        {
            get
            {
                var tmpList = new List<string>();
                tmpList = Manifest.GetAllAssetBundles().Where(x => x.StartsWith("cutin/skill/")).ToList();
                return tmpList.Where(x => !x.Contains("bg"))
                    .Select(x => 
                    {
                        if(x.EndsWith("_moji") || x.EndsWith("_chara"))
                        {
                            return x.Replace(x.EndsWith("_moji") ? "_moji" : "_chara", string.Empty);
                        }
                        return x;
                    })
                    .Distinct()
                    .Select(x => x.Remove(0, "cutin/skill/".Length))
                    .ToArray();
            }
        }

        /// <summary>
        /// Emits a single Unit and completes only after sound loading finishes. Errors raised in
        /// the manifest, locator or effect steps are forwarded to the subscriber's OnError.
        /// </summary>
        public static IObservable<Unit> LoadAsync()
        {
            return Observable.Create<Unit>(observer =>
                LoadManifestAsync()
                    .ContinueWith(Singleton<Locator>.Instance.LoadForMapViewer())
                    .ContinueWith(EffectLoader.Initialize())
                        .Subscribe(_ => LoadSoundAsync().Subscribe(unit =>
                        {
                            observer.OnNext(unit);
                            observer.OnCompleted();
                        }), observer.OnError));
        }

        private static IObservable<Unit> LoadSoundAsync()
        {
            // Sound bundles are kept unless they end in "acf" or contain "common". Each is reduced
            // to a file name without directory or extension and then de-duplicated, so
            // "sound/bgm_town.awb" becomes "bgm_town".
            var bundleNames = Manifest
                .GetAllAssetBundles()
                .Where(x => x.StartsWith("sound/") && !x.EndsWith("acf") && !x.Contains("common"))
                .Select(x => System.IO.Path.GetFileNameWithoutExtension(x)).Distinct()
                .ToArray();

            // A bundle counts as background music only if its name contains "bgm". Every other
            // sound bundle goes into the effect-sound list.
            var bgms = bundleNames.Where(x => x.Contains("bgm")).ToArray();
            var ses = bundleNames.Where(x => !x.Contains("bgm")).ToArray();

            // All BGM loads run together, and the effect-sound loads start only after every BGM
            // load has finished.
            var bgmLoad = Observable.WhenAll(bgms.Select(x => SoundLoader.LoadAsync(SoundLoader.ResourceCategory.Bgm, x, Asset.SoundPurpose.BGM)))
                .ContinueWith(_ => Observable.WhenAll(ses.Select(x => SoundLoader.LoadAsync(SoundLoader.ResourceCategory.Se, x, Asset.SoundPurpose.BGM))));
                
            // The common sound data is loaded before any BGM or effect sound.
            return SoundLoader.LoadCommonData().ContinueWith(bgmLoad);
        }

        private static IObservable<Unit> LoadManifestAsync()
        {
            return Observable.FromCoroutine<AssetBundleManifest>((observer, cancellation) => LoadManifestAsync(observer)).Select(manifest =>
            {
                Manifest = manifest;
                return Unit.Default;
            });
        }

        /// <summary>
        /// Polls the loader once per frame until it reports finished. If IsTimeout becomes true
        /// first, it raises a TimeoutException and stops without emitting a manifest.
        /// </summary>
        private static System.Collections.IEnumerator LoadManifestAsync(IObserver<AssetBundleManifest> observer)
        {
            // マニフェストを読み込む
            var manifestLoader = new ManifestLoader();
            manifestLoader.StartToLoad(3, System.TimeSpan.FromSeconds(20));

            while (manifestLoader != null && !manifestLoader.IsFinished)
            {
                yield return null;
                if (manifestLoader.IsTimeout)
                {
                    observer.OnError(new TimeoutException("Manifest load timed out."));
                    yield break;
                }
            }

            observer.OnNext(manifestLoader.Manifest);
            observer.OnCompleted();
        }

        /// <summary>
        /// The scene work is done by MapSceneLoader, and its result is reduced to Unit.
        /// </summary>
        public static IObservable<Unit> LoadLevelAsync(string name)
        {
            return MapSceneLoader.SetActiveSceneAsync(name).Select(_ => Unit.Default);
        }

        /// <summary>
        /// Loads the scene additively and then makes it the active scene, so GameObjects created
        /// afterwards are placed in it.
        /// </summary>
        private static System.Collections.IEnumerator LoadSceneAsync(string name)
        {
            yield return SceneManager.LoadSceneAsync(name, UnityEngine.SceneManagement.LoadSceneMode.Additive);

            var scene = SceneManager.GetSceneByName(name);
            SceneManager.SetActiveScene(scene);
        }

        /// <summary>
        /// Replaces the locator's skill settings with the given ones.
        /// </summary>
        public static void SetSkillSettings(IEnumerable<SkillSetting> settings)
        {
            Singleton<Locator>.Instance.Skill.OverrideSettings(settings);
        }

        public static IObservable<Unit> CutInDataGetOrLoadAsync(string name)
        {
            return CutInLoader.Instance.LoadAsync(name);
        }
    }
}
