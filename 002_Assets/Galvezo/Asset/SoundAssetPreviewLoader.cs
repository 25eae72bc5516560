/*
 * Preview loader that adds nothing to SoundAssetLoader, so the same bundle loading, file writing
 * and directory creation apply.
 */
using UniRx;
using UnityEngine;

namespace Galvezo.Asset
{
    /// <summary>
    ///     CriAtomExAcbの参照を保持したアセットプレビュー用ローダー.
    ///     アセットバンドルから読み込みます。
    ///     キャッシュは作りません。
    /// </summary>
    public class SoundAssetPreviewLoader : SoundAssetLoader
    {
        public SoundAssetPreviewLoader()
        {
        }
    }
}
