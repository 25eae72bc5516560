/*
 * Wraps an AllAssetBundleDownloader to install asset bundles, either from a list of
 * streaming-asset requests or from the cache server at the constructor's URIs. Both paths check
 * for differences first and start downloading only when some exist, reporting counts through an
 * observable.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Galvezo.Network.CacheServer;

namespace Galvezo.Scene.Title
{
    class AssetBundleInstaller : IDisposable
    {
        /// <summary>
        /// Replaced by each Install call, so Dispose releases whichever downloader was created
        /// last.
        /// </summary>
        AllAssetBundleDownloader assetBundleDownloader;

        string baseUri;
        string manifestUri;

        public AssetBundleInstaller(string baseUri, string manifestUri)
        {
            this.baseUri = baseUri;
            this.manifestUri = manifestUri;
        }

        public void Dispose()
        {
            if (assetBundleDownloader != null)
            {
                assetBundleDownloader.Dispose();
            }
        }

        public IObservable<int> InstallFromStreamingAssets(IEnumerable<string> requests)
        {
            assetBundleDownloader = new AllAssetBundleDownloader(requests);
            return StartLoadAsync();
        }

        public IObservable<int> InstallFromCacheServer()
        {
            assetBundleDownloader = new AllAssetBundleDownloader(baseUri, manifestUri);
            return StartLoadAsync();
        }

        IObservable<int> StartLoadAsync()
        {
            return Observable.Create<int>(observer =>
            {
                return assetBundleDownloader.CheckDiffAsync()
                    .ContinueWith(diff =>
                    {
                        // A diff of 0 skips loading and emits 0 at once.
                        return diff > 0 ? assetBundleDownloader.StartLoadAsync() : Observable.Return(0);
                    })
                    .Subscribe(count =>
                    {
                        observer.OnNext(count);
                        // An emitted 0 is taken as the end, so the downloader is disposed and the
                        // observer completes. With no diff this happens on the first value.
                        if (count == 0)
                        {
                            assetBundleDownloader.Dispose();
                            observer.OnCompleted();
                        }
                    });
            });
        }
    }
}
