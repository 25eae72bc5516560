/*
 * Loads Sprites from asset bundles through one CacheLoader shared by every instance, and looks up
 * sprites that are already cached by their lowercase file name.
 */
using System;
using System.IO;
using Galvezo.Sound;
using SolteRex;
using UniRx;
using UnityEngine;

namespace Galvezo.Asset
{
	/// <summary>
	/// SpriteAssetBundleからSpriteを取得することに特化したLoader
	/// </summary>
	public class SpriteAssetLoader
	{
		private static CacheLoader<Sprite> spriteLoader;
		private static readonly string ExtensionFormat = @"{0}.png";

		static SpriteAssetLoader()
		{
			spriteLoader = new CacheLoader<Sprite>(20);
		}

		public static void Compress()
		{
			spriteLoader.Compress();
		}

		/// <summary>
		/// 軽量なキャッシュから用意できたSpriteを取得し、用意できていないアセットはnullを返す。
		/// </summary>
		public Sprite FindSprite(AssetBundlePath assetPath)
		{
			// The cache is probed with the bundle name's file part, with the extension stripped
			// and lowercased, so "Icons/Ab.bundle" gives "ab".
			var fileName = Path.GetFileNameWithoutExtension(assetPath.Name).ToLower();
			return spriteLoader.FindCache(fileName);
		}

		private static IObservable<Sprite> LoadAsync(string id, string assetBundlePathFormat)
		{
			// id is lowercased before both paths are built. For example, "Ab" with bundle format
			// "icon_{0}" gives bundle "icon_ab" and asset "ab.png".
			id = id.ToLower();
			var assetBundlePath = new AssetBundlePath(string.Format(assetBundlePathFormat, id));
			var assetPath = new AssetPath(string.Format(ExtensionFormat, id), true);

			return spriteLoader.LoadAsync(assetBundlePath, assetPath);
		}

		public IObservable<Sprite> LoadAssetBundleAsync(AssetBundlePath path, IconID iconId)
		{
			// iconId.Value is used here as it is, without lowercasing.
			var assetPath = new AssetPath(string.Format(ExtensionFormat, iconId.Value), true);

			return spriteLoader.LoadAsync(path, assetPath);
		}
	}
}
