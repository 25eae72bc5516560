/*
 * Wraps AssetBundle.Loader.LoadAsync in a deferred observable that reports errors to an optional
 * callback as well as to the subscriber. The three shorter overloads pass null for the callbacks
 * they omit. Because of Observable.Create, each subscription starts its own load.
 */
using System;
using UniRx;

namespace Galvezo.Asset
{
    /// <summary>
    /// AssetBundleからAssetを読み込むローダーの基本実装
    /// 読み込むたびにAssetBundleを読み込み、読み込み後に解放する
    /// </summary>
    public abstract class AbstractLoader<AssetT> : ILoader<AssetT> where AssetT : UnityEngine.Object
    {
        public virtual IObservable<AssetT> LoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath, Action<Exception> onError, Action onTimeout, Action<float> onProgress)
        {
            return Observable.Create<AssetT>(observer =>
            {
                return AssetBundle.Loader.LoadAsync<AssetT>(assetBundlePath, assetPath, () =>
                {
                    // A timeout only calls onTimeout here; ending or failing the stream is left to
                    // the inner loader.
                    if (onTimeout != null) onTimeout();
                }, onProgress)
                .Subscribe(observer.OnNext, ex =>
                {
                    // The callback runs before the subscriber's OnError, so its side effects
                    // happen first.
                    if (onError != null) onError(ex);
                    observer.OnError(ex);
                }, observer.OnCompleted);
            });
        }
        public IObservable<AssetT> LoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath, Action<Exception> onError, Action onTimeout)
        {
            return LoadAsync(assetBundlePath, assetPath, onError, onTimeout, null);
        }
        public IObservable<AssetT> LoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath, Action<float> onProgress)
        {
            return LoadAsync(assetBundlePath, assetPath, null, null, onProgress);
        }
        public IObservable<AssetT> LoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath)
        {
            return LoadAsync(assetBundlePath, assetPath, null, null, null);
        }
    }
}
