/*
 * Runs the subclass's single attempt inside a coroutine and retries after errors or timeouts. The
 * outcome is published through Result, Error and IsTimeout. Download does nothing while a download
 * is running, once it has finished, or after Unload.
 */
using System;
using System.Collections;
using System.Threading;
using UnityEngine;
using UniRx;

namespace Galvezo.Asset.AssetBundle
{
	/// <summary>
	/// AssetBundleのダウンロード(リトライ・タイムアウト付き)
	/// 派生クラスはStartDownloadで1回分のダウンロードを返す
	/// </summary>
	public abstract class Downloader : IDisposable
	{
		class ProgressReporter : IProgress<float>
		{
			readonly Downloader owner;
			public ProgressReporter(Downloader owner) { this.owner = owner; }
			/// <summary>
			/// Reports from StartDownload go straight into Progress.
			/// </summary>
			public void Report(float value) { owner.Progress = value; }
		}

		IDisposable downloading;
		bool isCompleted;

		public UnityEngine.AssetBundle Result { get; private set; }
		public float Progress { get; private set; }
		public bool IsDownloading { get; private set; }
		public bool IsFinished { get { return isCompleted || Error != null; } }
		public bool IsTimeout { get; private set; }
		public Exception Error { get; private set; }
		public bool IsUnloaded { get; private set; }

		protected abstract IObservable<UnityEngine.AssetBundle> StartDownload(IProgress<float> onProgress);

		/// <summary>
		/// ダウンロード開始。失敗・タイムアウト時はretrying回までやり直す
		/// </summary>
		public void Download(uint retrying, TimeSpan timeout)
		{
			if (IsDownloading || IsFinished || IsUnloaded) {
				return;
			}
			IsDownloading = true;
			IsTimeout = false;
			downloading = Observable.FromCoroutine(cancellation => DownloadInternal(retrying, timeout, cancellation)).Subscribe();
		}

		IEnumerator DownloadInternal(uint retrying, TimeSpan timeout, CancellationToken cancellation)
		{
			// Attempts total retrying + 1: with retrying 2, count runs 0, 1, 2 before giving up.
			for (uint count = 0; ; count++) {
				bool done = false;
				Exception error = null;
				UnityEngine.AssetBundle result = null;
				float startTime = Time.realtimeSinceStartup;

				// Disposing the subscription at the end of each attempt cancels a timed-out
				// attempt before the next one starts.
				using (StartDownload(new ProgressReporter(this)).Subscribe(x => result = x, ex => { error = ex; done = true; }, () => done = true)) {
					// Timed with realtimeSinceStartup, which Time.timeScale does not affect.
					while (!done && Time.realtimeSinceStartup - startTime < timeout.TotalSeconds) {
						yield return null;
						// Cancellation exits without clearing IsDownloading; Dispose resets it and
						// records the cancellation error.
						if (cancellation.IsCancellationRequested) {
							yield break;
						}
					}
				}

				if (done && error == null) {
					Result = result;
					Progress = 1f;
					isCompleted = true;
					break;
				}
				if (count >= retrying) {
					if (done) {
						Error = error;
					} else {
						// A timeout leaves Error null, so IsFinished stays false and Download may
						// be called again later.
						IsTimeout = true;
					}
					break;
				}
				Debug.LogWarningFormat("Retry downloading ({0}): {1}", count + 1, error != null ? error.Message : "timeout");
			}
			IsDownloading = false;
		}

		protected void Unload()
		{
			if (IsUnloaded) {
				return;
			}
			IsUnloaded = true;
			if (Result != null) {
				// Unload(false) frees the bundle but keeps assets already loaded from it alive.
				Result.Unload(false);
				Result = null;
			}
		}

		/// <summary>
		/// ダウンロードを中止し、読み込んだAssetBundleをアンロードする
		/// </summary>
		public virtual void Dispose()
		{
			if (downloading != null) {
				downloading.Dispose();
				downloading = null;
			}
			if (IsDownloading) {
				IsDownloading = false;
				Error = new OperationCanceledException("Downloading is canceled.");
			}
			Unload();
		}
	}
}
