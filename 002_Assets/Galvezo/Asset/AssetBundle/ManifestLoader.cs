/*
 * Downloads the manifest bundle and extracts its AssetBundleManifest through a coroutine.
 * Afterwards the loader has exactly one of these outcomes set: Manifest with IsCompleted, Error,
 * or IsTimeout. Loader polls IsFinished and IsTimeout separately, because a timeout alone does not
 * make IsFinished true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Galvezo.Network;

namespace Galvezo.Asset.AssetBundle
{
	internal class ManifestDownloader : Downloader
	{
		public ManifestDownloader()
		{
		}

		protected override IObservable<UnityEngine.AssetBundle> StartDownload(IProgress<float> onProgress)
		{
			// Fetches ManifestUri and yields the bundle inside the response, or null when the
			// response is null.
			return ObservableWWW.GetWWW(Platform.ManifestUri.AbsoluteUri)
				.Select(x => x !=null ? x.assetBundle : null);
		}
	}

	public class ManifestLoader
	{
		ManifestDownloader downloader;

		public ManifestLoader()
		{
		}

		public AssetBundleManifest Manifest { get; private set; }
		public float Progress { get { return downloader.Progress; } }
		public bool IsCompleted { get; private set; }
		public bool IsFinished { get { return IsCompleted || Error != null; } }
		public Exception Error { get; private set; }
		public bool IsTimeout { get; private set; }

		public void StartToLoad(uint retrying, TimeSpan timeout)
		{
			// Errors raised by the coroutine are stored in Error rather than passed on.
			Observable.FromCoroutine(() => StartToLoadInternal(retrying, timeout))
			.Subscribe(x => { }, OnError);
		}

		IEnumerator StartToLoadInternal(uint retrying, TimeSpan timeout)
		{
			using (downloader = new ManifestDownloader()) {
				downloader.Download(retrying, timeout);

				while(!downloader.IsFinished) {
					yield return null;

					// Leaves the wait loop on a timeout, even though the download has not
					// finished.
					if (downloader.IsTimeout) {
						break;
					}
				}

				if (downloader.Error != null) {
					OnError(downloader.Error);
					yield break;
				}
				if (downloader.IsTimeout) {
					OnTimeout();
					yield break;
				}

				// Reached only when there is no error and no timeout; the using block disposes the
				// downloader after the manifest is read out.
				var request = downloader.Result.LoadAssetAsync("AssetBundleManifest");
				yield return request;
				Manifest = request.asset as AssetBundleManifest;
			}

			IsCompleted = true;
		}

		void OnError(Exception ex)
		{
			Error = ex;
		}
		void OnTimeout()
		{
			IsTimeout = true;
		}
	}
}
