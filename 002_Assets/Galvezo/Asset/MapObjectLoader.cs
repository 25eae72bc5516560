/*
 * Loads map object prefabs through one shared cache loader, each from its own bundle under
 * models/map/objects/. The batch overload removes duplicate names, skips null or empty ones,
 * starts all loads together and emits one Unit when they have all finished.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using System.Linq;

namespace Galvezo.Asset
{
	/// <summary>
	/// マップオブジェクトのキャッシュ付きアセットローダー
	/// </summary>
	public static class MapObjectLoader
	{
		private static readonly string prefix = "models/map/objects/";
		private static readonly string extention = ".prefab";
		private static CacheLoader<GameObject> loader = new CacheLoader<GameObject>(10);

		/// <summary>
		/// キャッシュを全て破棄する
		/// </summary>
		public static void Clear()
		{
			loader.Clear();
		}

		/// <summary>
		/// 参照のないキャッシュを破棄する
		/// </summary>
		public static void Compress()
		{
			loader.Compress();
		}

		public static IObservable<GameObject> LoadAsync(string modelName)
		{
			// e.g. "tree" loads asset "tree.prefab" from bundle "models/map/objects/tree".
			return loader.LoadAsync(new AssetBundlePath(prefix + modelName), new AssetPath(modelName + extention, true));
		}

		public static IObservable<Unit> LoadAsync(IEnumerable<string> modelName)
		{
			return modelName.Distinct()
				.Where(x => !string.IsNullOrEmpty(x))
				.Select(LoadAsync)
				.WhenAll()
				.Select(_ => Unit.Default);
		}
	}
}
