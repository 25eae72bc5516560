/*
 * Supplies sound assets by copying them out of the app's packaged assets into the temporary cache
 * folder. The copy's path is handed to the base loader through LoadSoundAsset.
 */
using System;
using System.IO;
using UniRx;

namespace Galvezo.Asset
{
    /// <summary>
    /// StreamingAssetsから読み込む
    ///※ WebGLには未対応
    /// </summary>
    public class EmbeddedSoundAssetLoader : SoundAssetLoaderBase
    {
        static readonly string embededAssetsPath = "/Sound/";

        /// <summary>
        /// The copy finishes before Observable.Return is built, so the observable only delivers the
        /// finished path.
        /// </summary>
        protected override IObservable<string> LoadSoundAsset(string assetBundleName)
        {
            return Observable.Return(LoadSteamingAsset(embededAssetsPath, assetBundleName));
        }
        /// <summary>
        /// Builds a jar:file URL into the application archive's assets under /Sound/. It spins
        /// until the WWW request is done, blocking the calling thread, then writes the bytes and
        /// returns the local path.
        /// </summary>
        private static string LoadSteamingAsset(string path, string name)
        {
            path = "jar:file://" + UnityEngine.Application.dataPath + "!/assets" + path + name;
            var www = new UnityEngine.WWW(path);
            while (!www.isDone) { }

            path = UnityEngine.Application.temporaryCachePath + name;
            File.WriteAllBytes(path, www.bytes);
            return path;
        }
    }
}
