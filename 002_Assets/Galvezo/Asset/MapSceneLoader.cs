/*
 * Loads map scenes from bundles under models/map/ and makes a loaded scene the active scene. It
 * also applies per-stage map settings, which are stored as ScriptableObject assets in bundles
 * under settings/map/. ExistsSetting checks the bundle manifest, so callers can test for a
 * settings bundle before LoadAndApplyMapSetting requests it.
 */
using System;
using System.Linq;
using Galvezo.Asset.AssetBundle;
using Galvezo.MapEditor;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Galvezo.Asset
{
	using Scene = UnityEngine.SceneManagement.Scene;
	public static class MapSceneLoader
    {
        public static IObservable<Scene> LoadLevelAsync(string bundleName)
        {
            var assetPath = new AssetBundlePath("models/map/" + bundleName);
            // The bundle name serves both as the path suffix and as the scene name passed to the
            // loader. Progress and error callbacks are empty.
            return global::Galvezo.Asset.AssetBundle.Loader.LoadLevelAsync(assetPath, bundleName, () => { }, _ => { });
        }

        public static IObservable<Unit> SetActiveSceneAsync(string bundleName)
        {
            return LoadLevelAsync(bundleName).SelectMany(scene =>
            {
                // Activation is skipped for an invalid or not yet loaded scene, but Unit is still
                // emitted in both cases.
                if (scene.IsValid() && scene.isLoaded)
                {
                    SceneManager.SetActiveScene(scene);
                }
                return Observable.ReturnUnit();
            });
        }

        public static bool ExistsSetting(string mapName)
        {
            var assetBundleName = "settings/map/" + mapName;
            var manifest = global::Galvezo.Asset.AssetBundle.Loader.Manifest;
            // Without a manifest, every setting is reported as absent.
            if (manifest != null)
            {
                return manifest.GetAllAssetBundles().Any(x => x == assetBundleName);
            }
            return false;
        }

        /// <summary>
        /// Returns the subscription. Disposing it before the asset arrives stops the settings from
        /// being applied.
        /// </summary>
        public static System.IDisposable LoadAndApplyMapSetting(string mapName, string stageID)
        {
            var assetBundleName = "settings/map/" + mapName;
            var assetName = mapName + ".asset";
            var loader = new Loader<ScriptableObject>();
            return loader.LoadAsync(new AssetBundlePath(assetBundleName), new AssetPath(assetName)).Subscribe(asset =>
            {
                var settings = asset as MapSettings;
                // An asset that is not MapSettings is ignored silently.
                if (settings == null)
                {
                    return;
                }
                
                var property = settings.GetSetting(stageID);
                // A stage with no setting of its own falls back to "default". If that is also
                // missing, null is passed to ApplySetting.
                if (property == null)
                {
                    property = settings.GetSetting("default");
                }
                settings.ApplySetting(property);
            });
        }
    }
}
