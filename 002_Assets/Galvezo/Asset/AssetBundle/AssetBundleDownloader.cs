/*
 * Fetches one encrypted AssetBundle for the retrying Downloader base. StartDownload reads the
 * cached file for the exact hash, or downloads and caches it, and then decrypts the bundle and
 * loads it from memory. Loaded assets are kept in a per-bundle dictionary until Release or
 * Dispose. A reference count starting at 1 decides when Release may unload. Only one cached file
 * per bundle survives, because saving a new hash clears the others.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UniRx;

namespace Galvezo.Asset.AssetBundle
{
	/// <summary>
	/// 1つのAssetBundleのダウンロードと参照管理
	/// サーバーのAssetBundleは暗号化されている(Crypt)。
	/// ダウンロードしたファイルは暗号化されたままキャッシュ(名前/ハッシュ)に保存し、
	/// 同じハッシュのキャッシュがあればダウンロードしない。
	/// </summary>
	public class AssetBundleDownloader : Downloader
	{
		static readonly string CacheDirectory = "AssetBundles";

		readonly Hash128 hash;
		readonly Uri uri;
		readonly bool installOnly;
		int referenceCount = 1;
		Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();

		public AssetBundleDownloader(string assetBundleName, Hash128 hash)
			: this(assetBundleName, hash, Platform.AssetBundleUri(assetBundleName), false)
		{
		}

		/// <summary>
		/// installOnly: キャッシュへの保存だけを行い、AssetBundleは読み込まない
		/// </summary>
		internal AssetBundleDownloader(string assetBundleName, Hash128 hash, Uri uri, bool installOnly)
		{
			AssetBundleName = assetBundleName;
			this.hash = hash;
			this.uri = uri;
			this.installOnly = installOnly;
		}

		public string AssetBundleName { get; private set; }

		//-----------------------------------------------------------
		//キャッシュ

		internal static string CacheRoot {
			get { return Path.Combine(Application.temporaryCachePath, CacheDirectory, Platform.Folder); }
		}

		internal static string CachePath(string assetBundleName, Hash128 hash) {
			// Example: bundle "effects/fx_hit_00" becomes CacheRoot/effects/fx_hit_00/<hash>, one
			// directory per bundle holding its hash-named file.
			return Path.Combine(CacheRoot, assetBundleName.Replace('/', Path.DirectorySeparatorChar), hash.ToString());
		}

		internal static bool IsCached(string assetBundleName, Hash128 hash) {
			return File.Exists(CachePath(assetBundleName, hash));
		}

		//古いハッシュのファイルを消して保存する
		static void SaveCache(string path, byte[] bytes) {
			var directory = Path.GetDirectoryName(path);
			if (Directory.Exists(directory)) {
				// Removes every file in the bundle's directory, that is any older hash, before the
				// new one is written.
				foreach (var file in Directory.GetFiles(directory)) {
					File.Delete(file);
				}
			} else {
				Directory.CreateDirectory(directory);
			}
			File.WriteAllBytes(path, bytes);
		}

		//-----------------------------------------------------------
		//ダウンロード

		protected override IObservable<UnityEngine.AssetBundle> StartDownload(IProgress<float> onProgress)
		{
			var path = CachePath(AssetBundleName, hash);
			var bytes = File.Exists(path)
				? Observable.Return(path).Select(x => File.ReadAllBytes(x))
				: ObservableWWW.GetWWW(uri.AbsoluteUri).Select(www => {
					var downloaded = www.bytes;
					SaveCache(path, downloaded);
					return downloaded;
				});

			return bytes.Select(encrypted => {
				// Progress jumps straight to 1 once the bytes are in hand; no intermediate value
				// is reported.
				onProgress.Report(1f);
				// In install-only mode the result is null, so Result stays null and no assets can
				// be loaded from this instance.
				return installOnly ? null : LoadFromEncrypted(path, encrypted);
			});
		}

		//復号できないキャッシュは消して、次のリトライでダウンロードし直す
		UnityEngine.AssetBundle LoadFromEncrypted(string path, byte[] encrypted)
		{
			var decrypted = Crypt.Decrypt(encrypted);
			var assetBundle = decrypted != null ? UnityEngine.AssetBundle.LoadFromMemory(decrypted) : null;
			if (assetBundle == null) {
				// Deleting the file makes the next attempt miss the cache and download again
				// instead of failing on the same bytes.
				File.Delete(path);
				throw new InvalidDataException("Failed to load AssetBundle: " + AssetBundleName);
			}
			return assetBundle;
		}

		//-----------------------------------------------------------
		//アセット読み込み

		/// <summary>
		/// アセットを読み込む。読み込んだアセットはこのAssetBundleが破棄されるまで保持する
		/// </summary>
		public IObservable<T> LoadAssetAsync<T>(AssetPath assetPath) where T : UnityEngine.Object
		{
			UnityEngine.Object asset;
			// A cached object of another type does not match; the asset is loaded again and the
			// new object replaces it in the dictionary.
			if (assets.TryGetValue(assetPath.Name, out asset) && asset is T) {
				return Observable.Return((T)asset);
			}
			return NotCacheLoadAssetAsync<T>(assetPath).Do(x => {
				// A null result is passed on but not cached, so a later call tries again.
				if (x != null) assets[assetPath.Name] = x;
			});
		}

		/// <summary>
		/// アセットを保持せずに読み込む
		/// </summary>
		public IObservable<T> NotCacheLoadAssetAsync<T>(AssetPath assetPath) where T : UnityEngine.Object
		{
			return Observable.FromCoroutine<T>(observer => LoadAssetAsyncInternal(assetPath, observer));
		}

		IEnumerator LoadAssetAsyncInternal<T>(AssetPath assetPath, IObserver<T> observer) where T : UnityEngine.Object
		{
			// Result is null before loading finishes, in install-only mode and after unloading.
			if (Result == null) {
				observer.OnError(new InvalidOperationException(string.Format("AssetBundle {0} is not loaded: {1}", AssetBundleName, assetPath.Name)));
				yield break;
			}

			// Symbol names drop their directories: "fx/hit_00" is looked up as "hit_00".
			var name = assetPath.IsSymbol ? Path.GetFileName(assetPath.Name) : assetPath.Name;
			var request = Result.LoadAssetAsync<T>(name);
			yield return request;

			observer.OnNext(request.asset as T);
			observer.OnCompleted();
		}

		//-----------------------------------------------------------
		//参照管理

		public void AddReference()
		{
			referenceCount++;
		}

		public void RemoveReference()
		{
			// Clamped at zero, so extra removals cannot make the count negative.
			if (referenceCount > 0) {
				referenceCount--;
			}
		}

		/// <summary>
		/// 参照がなくなっていればAssetBundleをアンロードする
		/// </summary>
		public void Release()
		{
			// A failed download also counts as finished, so an unreferenced failed bundle gets
			// marked unloaded too.
			if (referenceCount > 0 || !IsFinished) {
				return;
			}
			assets.Clear();
			Unload();
		}

		public override void Dispose()
		{
			assets.Clear();
			base.Dispose();
		}
	}
}
