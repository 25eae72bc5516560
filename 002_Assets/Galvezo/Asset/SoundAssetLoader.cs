/*
 * Fetches CRI sound files packed as TextAsset .bytes in bundles under sound/ and writes them into
 * the install directory. Each file is named after the bundle's last path segment followed by the
 * bundle's manifest hash. A file that already carries the current hash is reused. Otherwise every
 * file starting with that segment is deleted, and the bytes are written again. LoadAsset yields
 * the full file path, which the base class hands to CRI.
 */
using System;
using System.Linq;
using System.IO;
using UniRx;
using UnityEngine;

namespace Galvezo.Asset
{
    /// <summary>
    ///     CriAtomExAcbの参照を保持したローダー.
    ///     アセットは CriWare.installTargetPath/Sound/ にキャッシュが作られます。
    ///     キャッシュの更新はしません。
    ///     Preview時にはアセットバンドルから読み込みを行います。
    /// </summary>
    public class SoundAssetLoader : SoundAssetLoaderBase
    {
		private static readonly string AssetBundlePrefix = "sound/";
		private static readonly string AssetBundleExtension = ".bytes";
        
		public SoundAssetLoader()
		{
            // Creates the install directory up front so that SaveFile can write into it.
            if (!Directory.Exists(SoundAssetLoaderBase.InstallPath))
			{
                Directory.CreateDirectory(SoundAssetLoaderBase.InstallPath);
			}
		}
        
        protected override IObservable<string> LoadSoundAsset(string assetBundleName)
        {
            return LoadAsset(assetBundleName).Select(acb =>  acb);
        }

        protected static IObservable<string> LoadAsset(string assetBundleName)
        {
            var bundlePath = AssetBundlePrefix + assetBundleName.ToLower();
            var manifest = AssetBundle.Loader.Manifest;
            // When a manifest exists and no bundle name contains the path, an empty string is
            // emitted and nothing is loaded. Contains also matches longer names, e.g.
            // "sound/se.acb" matches "sound/se.acb2". Without a manifest the load always goes
            // ahead.
            if (manifest != null && !manifest.GetAllAssetBundles().Any(x => x.Contains(bundlePath)))
            {
                return Observable.Return(string.Empty);
            }

            var assetBundlePath = new AssetBundlePath(bundlePath);
            var assetPath = new AssetPath(assetBundleName + AssetBundleExtension);

            return AssetBundle.Loader.LoadAsync<TextAsset>(assetBundlePath, assetPath, () => { }, _ => { })
                .Select(asset => InstallPath + SaveFile(bundlePath, asset));
        }

        /// <summary>
        ///     指定したアセットの最新のアセットをDirectoryにファイルを保存して、参照名を返す
        /// </summary>
        private static string SaveFile(string key, TextAsset asset)
        {
            // The extension stays in the name, e.g. key "sound/se.acb" gives "se.acb", and the
            // file becomes "se.acb" followed by the hash.
            var abName = key.Substring(key.LastIndexOf('/') + 1);
            /*
             扱いに慣れてないものに使うと、ダウンロード済みにもかかわらず、次のような

             BasicError: Failed to load cached AssetBundle. Applying hash as fallback to requesting AssetBundle from cache failed. Loading AssetBundle from web stream instead.
             本来、DownLoadされるところをされないため、AssetBundleが正常に読み込まれないもよう
             */
            var abHash = AssetBundle.Loader.Manifest.GetAssetBundleHash(key);
            // Matches every file whose name starts with abName, older copies of this bundle
            // included. All of them are deleted when none carries the current hash.
            var files = Directory.GetFiles(InstallPath, abName + "*");
            if (files.Any(x => Path.GetFileNameWithoutExtension(x).Equals(abName + abHash)))
            {
                return abName + abHash;
            }
            for (var i = 0; i < files.Length; i++)
            {
                File.Delete(files[i]);
            }

            using (var stream = new FileStream(Path.Combine(InstallPath, abName + abHash), FileMode.Create, FileAccess.Write))
            {
                stream.Write(asset.bytes, 0, asset.bytes.Length);
            }
            return abName + abHash;
        }

    }
}
