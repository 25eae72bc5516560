/*
 * Base for loaders that turn a bundle name into a local file path and hand that path to CRI.
 * LoadAcf registers an .acf file. LoadAcb loads an .acb, together with its .awb when streaming.
 * Subclasses supply LoadSoundAsset, which receives the name with the extension already appended
 * and returns a path. CacheClear deletes the files in the install directory.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Galvezo.Asset
{
    /// <summary>
    ///     CriAtomExAcbの参照を保持したローダー.
    ///     アセットは CriWare.installTargetPath/Sound/ にキャッシュが作られます。
    ///     キャッシュの更新はしません。
    /// </summary>
    public abstract class SoundAssetLoaderBase
    {
		protected abstract IObservable<string> LoadSoundAsset(string assetBundleName);

		protected static readonly string AcbExtension = ".acb";
        protected static readonly string AwbExtension = ".awb";
        protected static readonly string AcfExtension = ".acf";
        private static readonly string InstallDirectory = "Sound/";

        /// <summary>
        /// Sound/ under CriWare.installTargetPath, recomputed on every access.
        /// </summary>
        public static string InstallPath => Path.Combine(CriWare.installTargetPath, InstallDirectory);
    
        /// <summary>
        ///     指定したアセットをロードしたCriAtomExAcfを返す
        /// </summary>
        public IObservable<Unit> LoadAcf(string assetBundleName)
        {
            return LoadSoundAsset(assetBundleName + AcfExtension)
                .Select(path =>
                        {
                            CriAtomEx.RegisterAcf(null, path);
                            return Unit.Default;
                        } );
        }

        /// <summary>
        ///     指定したアセットをロードしたCriAtomExAcbを返す
        /// </summary>
        public IObservable<CriAtomExAcb> LoadAcb(string assetBundleName, bool isStreaming)
        {
            // ZipLatest pairs the .acb and .awb paths, and the second slot is an empty string when
            // not streaming. e.g. "bgm" with streaming requests "bgm.acb" and "bgm.awb".
            return Observable.ZipLatest(
                LoadSoundAsset(assetBundleName + AcbExtension),
                isStreaming ? LoadSoundAsset(assetBundleName + AwbExtension) : Observable.Return(string.Empty))
                .Select(asset =>
                {
                    // A missing file, such as the empty path SoundAssetLoader emits for an unknown
                    // bundle, yields null instead of a load attempt.
                    if (!File.Exists(asset[0]))
                    {
                        return null;
                    }
                    if (isStreaming && !File.Exists(asset[1]))
                    {
                        return null;
                    }
                    return CriAtomExAcb.LoadAcbFile(null, asset[0], asset[1]);
                 });
        }

        /// <summary>
        ///     キャッシュの保存ディレクトリのクリア
        /// </summary>
        public void CacheClear()
        {
            var directory = new DirectoryInfo(InstallPath);
            if (!directory.Exists)
            {
                return;
            }
            // Removes only top-level files. Subdirectories and the directory itself remain.
            foreach (var item in directory.GetFiles())
            {
                item.Delete();
            }
        }
    }
}
