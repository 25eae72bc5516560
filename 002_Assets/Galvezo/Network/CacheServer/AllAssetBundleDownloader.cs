/*
 * Downloads the manifest bundle, loads its AssetBundleManifest, and keeps as the diff every listed
 * bundle whose hash is not yet cached, narrowed to the requested names when any are given.
 * StartLoadAsync then downloads that diff one bundle at a time. CheckDiffAsync has to finish
 * first, because StartLoadAsync only walks the diff it left behind, and on an empty diff it just
 * reports 0. The field current holds whichever downloader is in flight so that Dispose can stop
 * it. Timeouts reach the observer as TimeoutException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UniRx;
using Galvezo.Asset.AssetBundle;

namespace Galvezo.Network.CacheServer
{
	/// <summary>
	/// manifestに載っているAssetBundle(または指定されたもの)をまとめてキャッシュにインストールする
	/// 同じハッシュのキャッシュがあるものはインストールしない
	/// </summary>
	public class AllAssetBundleDownloader : IDisposable
	{
		static readonly uint retrying = 3;
		static readonly TimeSpan timeout = TimeSpan.FromSeconds(20);

		class ManifestFileDownloader : Downloader
		{
			readonly Uri uri;
			public ManifestFileDownloader(Uri uri) { this.uri = uri; }

			protected override IObservable<UnityEngine.AssetBundle> StartDownload(IProgress<float> onProgress)
			{
				// The progress reporter is not used; the observable yields the fetched bundle, or
				// null when the WWW object is null.
				return ObservableWWW.GetWWW(uri.AbsoluteUri).Select(x => x != null ? x.assetBundle : null);
			}
		}

		readonly Uri baseUri;
		readonly Uri manifestUri;
		readonly string[] requests;
		List<KeyValuePair<string, Hash128>> diff = new List<KeyValuePair<string, Hash128>>();
		Downloader current;

		/// <summary>
		/// StreamingAssets/{Platform}/ に同梱されたAssetBundleのうち、requestsに挙げたものをインストールする
		/// </summary>
		public AllAssetBundleDownloader(IEnumerable<string> requests)
			: this(StreamingAssetsUri.AbsoluteUri, new Uri(StreamingAssetsUri, Platform.Folder).AbsoluteUri)
		{
			// Requests are trimmed and lower-cased once here, and the filter in
			// CheckDiffAsyncInternal then compares them as exact strings with manifest names.
			this.requests = requests.Select(x => x.Trim().ToLower()).ToArray();
		}

		/// <summary>
		/// baseUriのAssetBundleを全てインストールする。空の場合はPlatformの接続先を使う
		/// </summary>
		public AllAssetBundleDownloader(string baseUri, string manifestUri)
		{
			this.baseUri = string.IsNullOrEmpty(baseUri) ? Platform.BaseUri : new Uri(baseUri.EndsWith("/") ? baseUri : baseUri + "/");
			this.manifestUri = string.IsNullOrEmpty(manifestUri) ? Platform.ManifestUri : new Uri(manifestUri);
		}

		static Uri StreamingAssetsUri {
			get { return new Uri(Path.Combine(Application.streamingAssetsPath, Platform.Folder) + "/"); }
		}

		/// <summary>
		/// インストールが必要なAssetBundleの数を返す
		/// </summary>
		public IObservable<int> CheckDiffAsync()
		{
			// Each subscription runs the coroutine anew and recomputes the diff.
			return Observable.FromCoroutine<int>(observer => CheckDiffAsyncInternal(observer));
		}

		/// <summary>
		/// インストールを行い、1つ終わるごとに残りの数を返す(最後は0)
		/// </summary>
		public IObservable<int> StartLoadAsync()
		{
			return Observable.FromCoroutine<int>(observer => StartLoadAsyncInternal(observer));
		}

		IEnumerator CheckDiffAsyncInternal(IObserver<int> observer)
		{
			var downloader = new ManifestFileDownloader(manifestUri);
			current = downloader;
			using (downloader) {
				var download = Download(downloader);
				while (download.MoveNext()) yield return download.Current;
				// Checked before Result is read, so a failed or timed-out manifest download ends
				// the sequence with OnError.
				var error = ErrorOf(downloader);
				if (error != null) {
					observer.OnError(error);
					yield break;
				}

				var request = downloader.Result.LoadAssetAsync("AssetBundleManifest");
				yield return request;
				var manifest = request.asset as AssetBundleManifest;
				if (manifest == null) {
					observer.OnError(new InvalidDataException("Failed to load Manifest: " + manifestUri));
					yield break;
				}

				var names = manifest.GetAllAssetBundles();
				if (requests != null) {
					names = names.Where(x => requests.Contains(x)).ToArray();
				}
				// The diff is replaced, not merged, so a rerun drops bundles that were cached in
				// the meantime.
				diff = names
					.Select(x => new KeyValuePair<string, Hash128>(x, manifest.GetAssetBundleHash(x)))
					.Where(x => !AssetBundleDownloader.IsCached(x.Key, x.Value))
					.ToList();
			}
			current = null;

			observer.OnNext(diff.Count);
			observer.OnCompleted();
		}

		IEnumerator StartLoadAsyncInternal(IObserver<int> observer)
		{
			int remaining = diff.Count;
			if (remaining == 0) {
				observer.OnNext(0);
			}
			// Iterates a copy because each finished item is removed from diff inside the loop.
			foreach (var item in diff.ToArray()) {
				var downloader = new AssetBundleDownloader(item.Key, item.Value, new Uri(baseUri, item.Key), true);
				current = downloader;
				using (downloader) {
					var download = Download(downloader);
					while (download.MoveNext()) yield return download.Current;
					var error = ErrorOf(downloader);
					if (error != null) {
						observer.OnError(error);
						yield break;
					}
				}
				current = null;
				// Only finished bundles leave the diff, so after an error a later StartLoadAsync
				// resumes with the ones still missing.
				diff.Remove(item);
				observer.OnNext(--remaining);
			}
			observer.OnCompleted();
		}

		IEnumerator Download(Downloader downloader)
		{
			downloader.Download(retrying, timeout);
			// Polls once per frame until the downloader finishes or reports a timeout.
			while (!downloader.IsFinished && !downloader.IsTimeout) {
				yield return null;
			}
		}

		//タイムアウトはエラーとして扱う
		Exception ErrorOf(Downloader downloader)
		{
			if (downloader.IsTimeout) {
				// The message names the bundle for bundle downloads and the manifest URI
				// otherwise.
				return new TimeoutException("Timeout: " + (downloader is AssetBundleDownloader ? ((AssetBundleDownloader)downloader).AssetBundleName : manifestUri.AbsoluteUri));
			}
			return downloader.Error;
		}

		public void Dispose()
		{
			// current is null between downloads, so this disposes only a download still in
			// progress.
			if (current != null) {
				current.Dispose();
				current = null;
			}
		}
	}
}
