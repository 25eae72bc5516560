/*
 * Loads asset bundles, their dependencies, and assets or scenes from them, all through shared
 * static state. Each request lowercases the bundle name, loads the manifest once through a shared
 * ManifestLoader, and resolves the variant name. It then registers a downloader for the bundle and
 * each dependency, reusing any downloader already loaded, running or queued. A single background
 * coroutine starts queued downloads with a concurrency cap. Finished bundles are recorded by name
 * and released again when the caller's sequence ends, unless the bundle was loaded through a
 * caching call.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using SystemLinq = System.Linq;

using UniRx;
using Galvezo.Utility;
using Galvezo.Network;

using UnityEngine.SceneManagement;
using Galvezo.Asset;

namespace Galvezo.Asset.AssetBundle
{
	using Scene = UnityEngine.SceneManagement.Scene;
	public static class Loader
	{
		/// <summary>
		/// Cap on downloaders whose IsDownloading is true at once; with 5 downloading and 8 queued,
		/// none of the 8 start until one finishes.
		/// </summary>
		static uint concurrentDownloading = 5;
		static uint retrying = 3;
		static TimeSpan timeout = TimeSpan.FromSeconds(20);

		/// <summary>
		/// Cleared by StopAll; every request checks it through IsStopped between steps.
		/// </summary>
		static bool isReady = true;
		public static bool IsReady { get { return isReady; } private set { isReady = value; } }

		/// <summary>
		/// Downloaders wait in requestingDownloaders until DownloadingIterator starts them and
		/// moves them to runningDownloaders; successful ones are also recorded in loadedDownloaders
		/// by bundle name.
		/// </summary>
		static Queue<AssetBundleDownloader> requestingDownloaders = new Queue<AssetBundleDownloader>();
		static List<AssetBundleDownloader> runningDownloaders = new List<AssetBundleDownloader>();
		static Dictionary<string, AssetBundleDownloader> loadedDownloaders = new Dictionary<string, AssetBundleDownloader>();
		/// <summary>
		/// Bundle names listed here are skipped by UnloadDownloaders, so they stay loaded until
		/// Dispose.
		/// </summary>
		static HashSet<string> cacheAssetBundles = new HashSet<string>();

		public static AssetBundleManifest Manifest { get { return ManifestLoader != null ? ManifestLoader.Manifest : null; } }
		static ManifestLoader ManifestLoader { get; set; }
		static IDisposable DownloadingIteratorDisposable { get; set; }

		/// <summary>
		/// IsReady is cleared before Reset so that requests still in flight stop at their next
		/// IsStopped check.
		/// </summary>
		public static void StopAll() {
			IsReady = false;
			Reset();
		}
		public static void Restart() {
			Reset();
			IsReady = true;
		}
		static void Reset() {
			// Nulling the loader makes the next request download the manifest again.
			ManifestLoader = null;

			// Disposing the iterator lets StartToDownloadAssetBundle create a fresh one later.
			if (DownloadingIteratorDisposable != null) {
				DownloadingIteratorDisposable.Dispose();
				DownloadingIteratorDisposable = null;
			}

			requestingDownloaders.Clear();

			for(int i = 0; i < runningDownloaders.Count; i++) {
				runningDownloaders[i].Dispose();
			}
			runningDownloaders.Clear();
		}

		/// <summary>
		/// Unlike Reset, this leaves ManifestLoader and the download iterator in place, but drops
		/// all bookkeeping and unloads every bundle together with the objects loaded from it.
		/// </summary>
		public static void Dispose() {
			cacheAssetBundles.Clear();
			loadedDownloaders.Clear();
			runningDownloaders.Clear();
			requestingDownloaders.Clear();

			//全てのアセットをアンロード
			Resources.UnloadUnusedAssets();
			UnityEngine.AssetBundle.UnloadAllAssetBundles(true);
			GC.Collect();
		}

		//-----------------------------------------------------------

		public static IObservable<Scene> LoadLevelAsync(AssetBundlePath assetBundlePath, string levelName, Action onTimeout, Action<float> onProgress) {
			// The scene load starts only after the bundle and its dependencies are ready; Finally
			// releases them once the scene is loaded or an error occurs.
			return LoadAsyncInternal(assetBundlePath, onTimeout, onProgress)
			.ContinueWith(_ => {
				return Observable.FromCoroutine<Scene>((observable, cancellation) => LoadLevelAsyncInternal(levelName, observable));
			})
			.Finally(() => {
				UnloadDownloaders(assetBundlePath);
			});
		}

		public static IEnumerator LoadLevelAsyncInternal(string levelName, IObserver<Scene> observable) {
			AsyncOperation async = SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive);

			yield return async;

			// The scene is looked up by name after the additive load, and its value is emitted
			// once.
			var scene = SceneManager.GetSceneByName(levelName);
			observable.OnNext(scene);
			observable.OnCompleted();
		}

		//-----------------------------------------------------------

		public static IObservable<AssetT> LoadAsync<AssetT>(AssetBundlePath assetBundlePath, AssetPath assetPath, Action onTimeout, Action<float> onProgress) where AssetT : UnityEngine.Object {
			// The first downloader is always the requested bundle, because it is placed ahead of
			// its dependencies.
			return LoadAsyncInternal(assetBundlePath, onTimeout, onProgress)
                .SelectMany(ab => ab.LoadAssetAsync<AssetT>(assetPath)).Finally(()=> {
                    UnloadDownloaders(assetBundlePath);
                });
        }
        public static IObservable<AssetT> CacheLoadAsync<AssetT>(AssetBundlePath assetBundlePath, AssetPath assetPath, Action onTimeout, Action<float> onProgress) where AssetT : UnityEngine.Object {
			// Passing cache=true records every bundle in cacheAssetBundles, so the Finally release
			// skips them and they stay loaded.
			return LoadAsyncInternal(assetBundlePath, onTimeout, onProgress, true)
                .SelectMany(ab => ab.LoadAssetAsync<AssetT>(assetPath)).Finally(()=> {
                    UnloadDownloaders(assetBundlePath);
                });
        }
        
        public static IObservable<AssetBundleDownloader> CacheLoadAssetBundleAsync(AssetBundlePath assetBundlePath, Action onTimeout, Action<float> onProgress) {
            // There is no Finally here, so nothing is released when this sequence ends.
            return LoadAsyncInternal(assetBundlePath, onTimeout, onProgress, true);
        }

		static IObservable<AssetBundleDownloader> LoadAsyncInternal(AssetBundlePath assetBundlePath, Action onTimeout, Action<float> onProgress, bool cache = false) {
            return Observable.FromCoroutine<AssetBundleDownloader[]>((observer, cancellation) => LoadAssetBundleAsync(assetBundlePath, onTimeout, onProgress, observer, cancellation))
                .Select(abs => {
                    for (int i = 0; i < abs.Length; i++) {
				        // Recording happens inside OnNext, before ReleaseDownloaders removes the
				        // same downloaders from runningDownloaders, so ProgressingDownloader can
				        // still find them afterwards. If the coroutine finishes without a value
				        // (stopped, timed out, no downloaders), this sequence completes empty.
				        loadedDownloaders[abs[i].AssetBundleName] = abs[i];
                        if (cache) cacheAssetBundles.Add(abs[i].AssetBundleName);
                    }
                    return abs.FirstOrDefault();
                });
		}
        
		static IEnumerator LoadAssetBundleAsync(AssetBundlePath assetBundlePath, Action onTimeout, Action<float> onProgress, IObserver<AssetBundleDownloader[]> observer, CancellationToken cancellation) {
			Exception error = null;
			bool isTimeout = false;

			// Names are lowercased to match manifest entries; UnloadDownloaders computes the same
			// lowercased name.
			string assetBundleName = assetBundlePath.Name.ToLower();
			string[] variants = assetBundlePath.Variants.Select(x => x.ToLower()).ToArray();

			try {
				if (IsStopped(cancellation)) {
					yield break;
				}

				var loadManifest = LoadManifestAsync();
				while(loadManifest.MoveNext()) yield return loadManifest.Current;

				if (IsStopped(cancellation)) {
					yield break;
				}

				// ManifestLoader can be null here if Reset ran during the wait; Manifest is then
				// null too, and the request fails with the check that follows.
				if (ManifestLoader != null) {
					if (ManifestLoader.Error != null) {
						error = ManifestLoader.Error;
						yield break;
					}
					if (ManifestLoader.IsTimeout) {
						isTimeout = true;
						yield break;
					}
				}
				if (Manifest == null) {
					error = new InvalidOperationException("Failed to load Manifest.");
					yield break;
				}

				StartToDownloadAssetBundle();

				//バリエーションを解決
				if (variants.Any()) {
					// Manifest keys for variant bundles carry the variant suffix, so the name must
					// be remapped before any hash or dependency lookup.
					assetBundleName = RemapVariantName(assetBundleName, variants);
				}

				//必要なAssetBundleをリストアップ
				var downloader = RequestToDownload(assetBundleName);
				var dependencyDownloaders = RequestToDownloadDependencies(assetBundleName);
				var downloaders = new List<AssetBundleDownloader>(){downloader};
				downloaders.AddRange(dependencyDownloaders);
				downloaders = downloaders.Where(d => d != null).ToList();

				if (downloaders == null || !(downloaders.Any())) {
					yield break;
				}

				var loadAssetBundle = LoadAssetBundleAsync(downloaders, onProgress);

				while(loadAssetBundle.MoveNext()) yield return loadAssetBundle.Current;

				if (IsStopped(cancellation)) {
					ReleaseDownloaders(downloaders);
					yield break;
				}

				//エラー判定
				if (downloaders.Any(d => d.Error != null)) {
					ReleaseDownloaders(downloaders);

					// Two or more failures become a single flattened AggregateException; exactly
					// one failure passes its own exception through.
					if (downloaders.Count(d => d.Error != null) > 1) {
						error = new AggregateException(downloaders.Where(x => x.Error != null).Select(x => x.Error)).Flatten();
					} else {
						error = downloaders.Find(d => d.Error != null).Error;
					}

					yield break;
				}
				//タイムアウト判定
				if (downloaders.Any(d => d.IsTimeout)) {
					ReleaseDownloaders(downloaders);
					isTimeout = true;
					yield break;
				}
                observer.OnNext(downloaders.ToArray());
				ReleaseDownloaders(downloaders);
            }
			finally
            {
				// On an error, the error is logged and raised; on a timeout, onTimeout is called
				// instead of OnCompleted; a stopped request completes without a value.
				if (error != null) {
					var webError = error as WWWErrorException;
					if (webError != null) {
						Debug.LogError(string.Format("{0}: {1}", webError.RawErrorMessage, assetBundleName));
					} else {
						Debug.LogError(string.Format("{0}: {1}", error, assetBundleName));
					}

					observer.OnError(error);
				} else if (isTimeout) {
					onTimeout();
				} else {
					observer.OnCompleted();
				}
			}
		}

		//manifest内のバリエーションを照合し、名前を解決
		static string RemapVariantName(string assetBundleName, string[] variants) {
			// Example: name "ui" with variants ["hd","sd"] and manifest entries "ui.sd" and
			// "ui.hd" returns "ui.hd", because a lower index in variants wins.
			var bundlesWithVariant = Manifest.GetAllAssetBundlesWithVariant();

			//バリエーション化されていないアセットバンドルの場合は、名前を返す
			if (Array.FindIndex(bundlesWithVariant, b => b.Split('.')[0] == assetBundleName) < 0) {
				// Also returns the plain name when none of the requested variants exists.
				return assetBundleName;
			}

			int bestIndex = int.MaxValue;
			int bestVariantIndex = -1;
			
			for (int i = 0; i < bundlesWithVariant.Length; i++) {
				string[] split = bundlesWithVariant[i].Split('.');
				if (split[0] != assetBundleName) continue;
				int v = Array.IndexOf(variants, split[1]);

				if (v != -1 && v < bestIndex) {
					bestIndex = v;
					bestVariantIndex = i;
				}
			}

			if (bestVariantIndex != -1) {
				return bundlesWithVariant[bestVariantIndex];
			} else {
				return assetBundleName;
			}
		}

		//-----------------------------------------------------------

		//ダウンロード
		static IEnumerator LoadManifestAsync() {
			// Only the first caller creates the loader; concurrent requests wait on the same one.
			if (ManifestLoader == null) {
				ManifestLoader = new ManifestLoader();
				ManifestLoader.StartToLoad(retrying, timeout);
			}

			// The wait ends when loading finishes, when the loader times out (a timeout does not
			// set IsFinished), or when Reset nulls the loader.
			while(ManifestLoader != null && !ManifestLoader.IsFinished) {
				yield return null;
				if (ManifestLoader != null && ManifestLoader.IsTimeout) {
					yield break;
				}
			}
		}

		static IEnumerator LoadAssetBundleAsync(IEnumerable<AssetBundleDownloader> downloaders, Action<float> onProgress) {
			while(downloaders.Any(x => !x.IsFinished)) {
				if (onProgress != null) {
					float progress = 0;
					foreach (float p in downloaders.Select(x => x.Progress)) {
						progress += p;
					}
					// Reports the mean of all downloaders' progress; at 1.0, 0.5 and 0 it reports
					// 0.5.
					onProgress(progress / downloaders.Count());
				}

				yield return null;

				// A single timed-out downloader ends the wait for the whole set.
				if (downloaders.Any(x => x.IsTimeout)) {
					yield break;
				}
			}
		}

		//アセット読み込み
		static IEnumerator LoadAssetAsync<AssetT>(UnityEngine.AssetBundle assetBundle, string assetPath, Action<AssetT> onNext) where AssetT : UnityEngine.Object {
			AssetBundleRequest request = assetBundle.LoadAssetAsync<AssetT>(assetPath);
			yield return request;
			// The result is null if the loaded object is not an AssetT.
			onNext(request.asset as AssetT);
			yield break;
		}

		//-----------------------------------------------------------

		static bool IsStopped(CancellationToken cancellation) {
			return !IsReady || cancellation.IsCancellationRequested;
		}

		//AssetBundle参照解放
		static void ReleaseDownloaders(IList<AssetBundleDownloader> downloaders) {
			// Each downloader gets RemoveReference and leaves runningDownloaders, but any entry in
			// loadedDownloaders stays until UnloadDownloaders.
			for (int i = 0; i < downloaders.Count; i++) {
				downloaders[i].RemoveReference();
				runningDownloaders.Remove(downloaders[i]);
			}
		}

		//AssetBundleアンロード
		static void UnloadDownloaders(AssetBundlePath assetBundlePath) {
			string name = assetBundlePath.Name.ToLower();
			string[] variants = assetBundlePath.Variants.Select(x => x.ToLower()).ToArray();
			// Resolves the same variant name and dependency list used for the request, so the
			// release mirrors what was loaded. Without a manifest, for example after StopAll, only
			// the base name is released.
			if (Manifest != null && variants.Any()) {
				name = RemapVariantName(name, variants);
			}
			var list = new List<string>(){name};
			if (Manifest != null) {
				list.AddRange(Manifest.GetAllDependencies(name));
			}

			UnloadDownloaders(list);
		}
		static void UnloadDownloaders(List<string> list) {
			foreach (var i in list) {
				if (cacheAssetBundles.Contains(i)) continue;
				if (loadedDownloaders.ContainsKey(i)) {
					loadedDownloaders[i].Release();
					// An entry is dropped only once its downloader reports IsUnloaded.
					if (loadedDownloaders[i].IsUnloaded) {
						loadedDownloaders.Remove(i);
					}
				}
			}
		}

		//-----------------------------------------------------------
		//AssetBundleダウンロード要求

		//ダウンロード要求
		static AssetBundleDownloader RequestToDownload(string assetBundleName) {
			// When a downloader already exists, it is shared and gains a reference; otherwise a
			// new one, built from the manifest hash, is queued.
			AssetBundleDownloader downloader = ProgressingDownloader(assetBundleName);
			if (downloader != null) {
				downloader.AddReference();
			} else {
				Hash128 hash = Manifest.GetAssetBundleHash(assetBundleName);
				downloader = new AssetBundleDownloader(assetBundleName, hash);
				requestingDownloaders.Enqueue(downloader);
			}
			return downloader;
		}

		//依存アセットバンドルのダウンロード要求
		static AssetBundleDownloader[] RequestToDownloadDependencies(string assetBundleName) {
			// GetAllDependencies returns direct and indirect dependencies, so each one gets its
			// own downloader.
			string[] dependencies = Manifest.GetAllDependencies(assetBundleName);

			var r = new List<AssetBundleDownloader>();
			for (int i = 0; i < dependencies.Length; i++) {
				r.Add(RequestToDownload(dependencies[i]));
			}
			return r.ToArray();
		}

		static AssetBundleDownloader ProgressingDownloader(string assetBundleName) {
			// Searches loaded, then running, then queued downloaders, and returns the first match.
			var downloader = loadedDownloaders.Values.FirstOrDefault(loader => loader.AssetBundleName == assetBundleName);
			if (downloader == null) {
				downloader = runningDownloaders.FirstOrDefault(loader => loader.AssetBundleName == assetBundleName);
			}
			if (downloader == null) {
				downloader = requestingDownloaders.FirstOrDefault(loader => loader.AssetBundleName == assetBundleName);
			}

			return downloader;
		}

		/// <summary>
		/// Starts nothing until the manifest exists and Unity's cache is ready. After that it runs
		/// every frame until Reset disposes it.
		/// </summary>
		static IEnumerator DownloadingIterator() {
			while(Manifest == null) {
				yield return null;
			}
			while(!Caching.ready) {
				yield return null;
			}

			while(true) {
				while(requestingDownloaders.Any() && runningDownloaders.Count(d => d.IsDownloading) < concurrentDownloading) {
					AssetBundleDownloader downloader = requestingDownloaders.Dequeue();
					runningDownloaders.Add(downloader);

					downloader.Download(retrying, timeout);
				}

				yield return null;
			}
		}

		static void StartToDownloadAssetBundle() {
			if (DownloadingIteratorDisposable == null) {
				// Guarded so that at most one iterator runs at a time.
				DownloadingIteratorDisposable = Observable.FromCoroutine(DownloadingIterator).Subscribe();
			}
		}
	}
}
