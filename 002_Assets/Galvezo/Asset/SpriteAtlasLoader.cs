/*
 * Loads SpriteAtlas assets from asset bundles and hands out sprites from them by atlas name.
 * Atlases that have finished loading live in cache, and loads still running are kept in
 * loadingObservables so a repeated request for the same atlas gets the same observable. The async
 * getters reload an atlas when the cached sprite or its texture is missing and otherwise reuse the
 * cache. They then read the sprite from cache once the atlas observable emits.
 */
using Galvezo.Sound;
using SolteRex;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.U2D;

namespace Galvezo.Asset
{
	/// <summary>
	/// SpriteAtlasからSpriteを取得することに特化したLoader
	/// </summary>
	internal class SpriteAtlasLoader : IDisposable
	{
		/// <summary>
		/// An entry is removed inside the load's Select when the atlas arrives, so a name stays
		/// here only until its load emits.
		/// </summary>
		private Dictionary<string, IObservable<SpriteAtlas>> loadingObservables = new Dictionary<string, IObservable<SpriteAtlas>>();
		private Dictionary<string, SpriteAtlas> cache = new Dictionary<string, SpriteAtlas>();

		private Loader<SpriteAtlas> loader = new Loader<SpriteAtlas>();

		private static readonly string ExtensionFormat = @"{0}.spriteatlas";

		public SpriteAtlasLoader()
		{
			// NOTE: Editor上でSpriteAtlasをつかうとエラーを出す。
			SpriteAtlasManager.atlasRequested += (a, b) => { };
		}

		public void Dispose()
		{
			cache.Clear();
		}

		public Sprite GetSprite(string atlasName, IconID iconId)
		{
			if (!cache.ContainsKey(atlasName))
			{
				return null;
			}
			// SpriteAtlas.GetSprite looks the sprite up by name, and the method returns null when
			// the atlas was never loaded.
			return cache[atlasName].GetSprite(iconId.Value);
		}

		public Sprite[] GetSprites(string atlasName)
		{
			if (!cache.ContainsKey(atlasName))
			{
				// Returns an empty array instead of null when the atlas is not cached.
				return Enumerable.Empty<Sprite>().ToArray();
			}

			var sprites = new Sprite[cache[atlasName].spriteCount];
			cache[atlasName].GetSprites(sprites);
			return sprites;
		}

		public IObservable<Sprite> GetSpriteAsync(string atlasName, AssetBundlePath path, IconID iconId)
		{
			var sprite = GetSprite(atlasName, iconId);
			var atlasObservable = (sprite == null || sprite.texture == null) ?
				// テクスチャがない場合は強制ロード。画像がロード・破棄されたときにここに来る。
				LoadAtlasAsync(atlasName, path) : CacheOrLoadAtlasAsync(atlasName, path);

			//レアリティが同じカードのアイコンを複数ロードすると、
			//なぜか低レアリティから表示されていく問題を修正した
			return atlasObservable.Select(_ =>
			{
				// The sprite is read again after the load because LoadAtlasAsync's own Select has
				// already stored the new atlas in cache[atlasName] by then.
				return GetSprite(atlasName, iconId);
			});
		}

		public IObservable<Sprite[]> GetSpritesAsync(string atlasName, AssetBundlePath path, IEnumerable<IconID> iconIds)
		{
			// Only the first requested icon decides between a forced reload and the cache.
			var sprite = GetSprite(atlasName, iconIds.FirstOrDefault());
			var atlasObservable = (sprite == null || sprite.texture == null) ?
				// テクスチャがない場合は強制ロード。画像がロード・破棄されたときにここに来る。
				LoadAtlasAsync(atlasName, path) : CacheOrLoadAtlasAsync(atlasName, path);

			//レアリティが同じカードのアイコンを複数ロードすると、
			//なぜか低レアリティから表示されていく問題を修正した
			return atlasObservable.Select(_ =>
			{
				// SpriteAtlas.GetSprites returns copies whose names end in "(Clone)", so the
				// suffix is stripped before comparing; "101(Clone)" matches ID "101".
				return GetSprites(atlasName)
					.Where(x => iconIds.Any(id => id.Value == x.name.Replace("(Clone)", string.Empty)))
					.ToArray();
			});
		}

		private IObservable<SpriteAtlas> CacheOrLoadAtlasAsync(string atlasName, AssetBundlePath path)
		{
			if (cache.ContainsKey(atlasName))
			{
				return Observable.Return(cache[atlasName]);
			}

			return LoadAtlasAsync(atlasName, path);
		}

		private IObservable<SpriteAtlas> LoadAtlasAsync(string atlasName, AssetBundlePath path)
		{
			if (loadingObservables.ContainsKey(atlasName))
			{
				// A second request made while the atlas is still loading gets the stored
				// observable instead of starting another load.
				return loadingObservables[atlasName];
			}

			var assetPath = new AssetPath(string.Format(ExtensionFormat, atlasName), true);
			var loadingObservable =	
				loader.LoadAsync(path, assetPath)
				// NOTE:ロード完了時にキャッシュに登録したかったが、画像がロード・破棄されたときにキャッシュが破壊されているのが原因
				//		画像が未取得ならロードしてしまうので、取りあえずキャッシュがあったらロードしないように修正している
				.Select(atlas => {
					// Any atlas already cached under this name is overwritten.
					cache[atlasName] = atlas;
					loadingObservables.Remove(atlasName);
					return atlas;
				});

			loadingObservables.Add(atlasName, loadingObservable);

			return loadingObservable;
		}
	}
}
