/*
 * Wraps Loader.LoadAsync with an in-memory cache of loaded assets, keyed by the lowercased file
 * name without its extension. A hit returns the stored asset at once; a miss loads from the bundle
 * and stores the result. The cache grows without limit until Compress trims it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UniRx;
using Galvezo.Network;
using Galvezo.Asset.AssetBundle;

namespace Galvezo.Asset
{
	public class CacheLoader<AssetT> : Loader<AssetT> where AssetT : UnityEngine.Object
	{
		int cacheMax = 10;
		Dictionary<string, AssetT> cache = new Dictionary<string, AssetT>();

		public CacheLoader(int cacheMax) {
			this.cacheMax = cacheMax;
		}

		public AssetT FindCache(string key) {
			// Lowercased to match the keys written by AddCache and LoadAsync.
			key = key.ToLower();
			if (cache.ContainsKey(key)) {
				return cache[key];
			} else {
				return null;
			}
		}

		AssetT AddCache(string key, AssetT asset) {
			key = key.ToLower();
			if (cache.ContainsKey(key)) {
				cache[key] = asset;
			} else {
				cache.Add(key, asset);
			}

			return asset;
		}

		//キャッシュを圧縮する。
		public void Compress() {
			// Removes the first Count minus cacheMax entries in enumeration order; with cacheMax
			// 10 and 13 entries, it drops the first 3.
			if (cache.Count <= cacheMax) {
				return;
			}

			int index = 0;

			var removeKeys = new List<string>();
			foreach(KeyValuePair<string, AssetT> kv in cache) {
				if (index < cache.Count - cacheMax) {
					removeKeys.Add(kv.Key);
				}
				index++;
			}
			foreach(var key in removeKeys) {
				cache.Remove(key);
			}
		}

		public void Clear() {
			cache.Clear();
		}

		public override IObservable<AssetT> LoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath, Action<Exception> onError, Action onTimeout, Action<float> onProgress) {
			// Assets in different folders that share a file name map to one entry.
			var key = Path.GetFileNameWithoutExtension(assetPath.Name).ToLower();
			if (cache.ContainsKey(key)) {
				var asset = cache[key];
				// The entry is removed and re-added before it is returned.
				cache.Remove(key);
				cache.Add(key, asset);

				return Observable.Return(cache[key]);
			} else {
				return Loader.LoadAsync<AssetT>(assetBundlePath, assetPath, onTimeout, onProgress).DoOnError(e => { if (onError != null) onError(e); }).Select(asset => AddCache(key, asset));
			}
		}
	}
}
