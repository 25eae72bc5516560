/*
 * Routes icon sprite requests by IconType to one of three shared loaders: a per-ID large-icon
 * bundle cache, an atlas loader, or a single-sprite bundle loader. Types with an entry in
 * spriteAssetBundlePathFormats get their own bundle built from the icon ID. Types with an entry
 * only in atlasAssetBundlePaths share one atlas bundle per type. Types in neither table use the ID
 * itself as the bundle path. Small character and skill-card icons are renamed with an "_s" suffix
 * before any atlas request or lookup. All state is static, so every caller shares the same caches.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using SolteRex;

namespace Galvezo.Asset
{
    /// <summary>
    /// アイコンのロードを行う
    /// </summary>
    public static class IconLoader
    {
        /// <summary>
        /// Loaders shared by every call; the large and atlas loaders are emptied by Dispose.
        /// </summary>
        private static LargeIconLoader largeLoader = new LargeIconLoader();
        private static SpriteAtlasLoader atlasLoader = new SpriteAtlasLoader();
        private static SpriteAssetLoader spriteLoader = new SpriteAssetLoader();
        /// <summary>
        /// Applied to CharacterSmall and SkillcardSmall IDs, e.g. ID "c001" is looked up in the
        /// atlas as "c001_s".
        /// </summary>
        private static readonly string SmallIconFormat = "{0}_s";
        /// <summary>
        /// Types stored as one sprite per bundle; {0} is replaced by the icon ID, e.g. QuestBanner
        /// with ID "q1" uses bundle "icons/questbanner/q1".
        /// </summary>
        private static readonly Dictionary<IconType, string> spriteAssetBundlePathFormats = new Dictionary<IconType, string>()
        {
            { IconType.StampCharacter, "icons/character/{0}_l" },
            { IconType.QuestBanner, "icons/questbanner/{0}" },
            { IconType.QuestKanban, "icons/questkanban/{0}" },
            { IconType.GashaBanner, "icons/gashabanner/{0}" },
        };
        /// <summary>
        /// Types served from an atlas: Item1 is the atlas name given to atlasLoader, Item2 the
        /// bundle containing it. StampNormal and StampObstacle share the same atlas and bundle.
        /// </summary>
        private static readonly Dictionary<IconType, Tuple<string, AssetBundlePath>> atlasAssetBundlePaths = new Dictionary<IconType, Tuple<string, AssetBundlePath>>()
        {
            { IconType.CharacterSmall,  new Tuple<string, AssetBundlePath>("CharacterSmall", new AssetBundlePath("icons/charactersmall")) },
            { IconType.SkillcardSmall,  new Tuple<string, AssetBundlePath>("SkillCardSmall", new AssetBundlePath("icons/skillcardsmall")) },
            { IconType.Background,      new Tuple<string, AssetBundlePath>("Background", new AssetBundlePath("icons/background")) },
            { IconType.Item,            new Tuple<string, AssetBundlePath>("Item", new AssetBundlePath("icons/item")) },
            { IconType.StampNormal,     new Tuple<string, AssetBundlePath>("Stamp", new AssetBundlePath("icons/stamp")) },
            { IconType.StampObstacle,   new Tuple<string, AssetBundlePath>("Stamp", new AssetBundlePath("icons/stamp")) },
            { IconType.MemoryKanban,    new Tuple<string, AssetBundlePath>("MemoryKanban", new AssetBundlePath("icons/memorykanban")) },
            { IconType.QuestEnemy,      new Tuple<string, AssetBundlePath>("QuestEnemy", new AssetBundlePath("icons/questenemy")) },
        };

		/// <summary>
		/// スタンプ利用できるスタンプ群から指定外になったスタンプ
		/// </summary>
		public static readonly IconID[] NormalStamp =
        {
            new IconID("stmp_002"),
            new IconID("stmp_003"),
            new IconID("stmp_004"),
            new IconID("stmp_005"),
            new IconID("stmp_006"),
            new IconID("stmp_007"),
            new IconID("stmp_008"),
            new IconID("stmp_009"),
            new IconID("stmp_010"),
        };
        /// <summary>
        /// Preloaded together with NormalStamp by LoadStampIcon.
        /// </summary>
        public static readonly IconID[] ObstacleStamp =
        {
            new IconID("StampBarrelCaution"),
            new IconID("StampBarrelDanger"),
            new IconID("StampBarrelProtect"),
        };

		/// <summary>
		/// 共通アイコンのローダーを取得する
		/// </summary>
		public static CommonIconLoader CommonIcon { get; private set; } = new CommonIconLoader();

        /// <summary>
        /// リソースのキャッシュをクリアする
        /// </summary>
        public static void Dispose()
        {
            largeLoader.Dispose();
            atlasLoader.Dispose();
            CommonIcon.Dispose();
        }

        /// <summary>
        /// A type with a format fills in the ID; any other type uses the raw ID as the bundle path,
        /// e.g. an unmapped type with ID "foo" loads bundle "foo".
        /// </summary>
        private static AssetBundlePath GetPath(IconType type, IconID id)
        {
            if (spriteAssetBundlePathFormats.ContainsKey(type))
            {
                return new AssetBundlePath(string.Format(spriteAssetBundlePathFormats[type], id.Value));
            }
            else
            {
                return new AssetBundlePath(id.Value);
            }
        }

        /// <summary>
        /// Spriteの非同期読み込みを行う
        /// </summary>
        public static IObservable<Sprite> GetSpriteAsync(IconType type, IconID id)
        {
            // Checked before the general format test because StampCharacter also has a format
            // entry and would otherwise go to spriteLoader. largeLoader caches the bundle per ID
            // but loads "{id}_l.png" from it on each call.
            if (type == IconType.StampCharacter)
            {
                var path = new AssetBundlePath(string.Format(spriteAssetBundlePathFormats[type], id.Value));
                return largeLoader.GetSpriteAsync(path, id);
            }

            // Format types, and types found in neither table, load as single-sprite bundles, so
            // only atlas-only types reach the code below.
            if (spriteAssetBundlePathFormats.ContainsKey(type) || !atlasAssetBundlePaths.ContainsKey(type))
            {
                return spriteLoader.LoadAssetBundleAsync(GetPath(type, id), id);
            }

            // Small icons are stored in the atlas under suffixed names, so the ID is rewritten
            // before the request.
            if (type == IconType.CharacterSmall || type == IconType.SkillcardSmall)
            {
                id = new IconID(string.Format(SmallIconFormat, id.Value));
            }

            var tuple = atlasAssetBundlePaths[type];
            return atlasLoader.GetSpriteAsync(tuple.Item1, tuple.Item2, id);
        }

        /// <summary>
        /// 指定したIDSpriteのキャッシュを作る
        /// </summary>
        public static IObservable<Unit> GetSpritesAsync(IconType type, IEnumerable<IconID> ids)
        {
            // A type with no atlas entry completes at once with a single Unit and loads nothing.
            if (!atlasAssetBundlePaths.ContainsKey(type))
            {
                return Observable.ReturnUnit();
            }

            if (type == IconType.CharacterSmall || type == IconType.SkillcardSmall)
            {
                // Select is lazy, so the rename runs when atlasLoader enumerates the IDs.
                ids = ids.Select(id => new IconID(string.Format(SmallIconFormat, id)));
            }

            var tuple = atlasAssetBundlePaths[type];

            // The loaded sprites are discarded; callers receive only Unit and fetch sprites later
            // from the cache.
            return atlasLoader.GetSpritesAsync(tuple.Item1, tuple.Item2, ids)
                .Select(_ => Unit.Default);
        }

        /// <summary>
        /// キャッシュされたスプライトを取得する。ない場合はnullを返す。
        /// </summary>
        public static Sprite FindCacheIcon(IconType type, IconID id)
        {
            // These two types always return null here, so their sprites must come from
            // GetSpriteAsync.
            if (type == IconType.StampCharacter || type == IconType.StampEquipped)
            {
                return null;
            }

            // Uses the same path GetSpriteAsync builds, so only a sprite already loaded through
            // spriteLoader is found.
            if (spriteAssetBundlePathFormats.ContainsKey(type))
            {
                return spriteLoader.FindSprite(GetPath(type,id));
            }

            if (type == IconType.CharacterSmall || type == IconType.SkillcardSmall)
            {
                id = new IconID(string.Format(SmallIconFormat, id.Value));
            }

            // A type in neither table throws KeyNotFoundException here.
            var tuple = atlasAssetBundlePaths[type];
            return atlasLoader.GetSprite(tuple.Item1, id);
        }

		/// <summary>
		/// Both observables are built at once. The obstacle load is subscribed only after the
		/// normal-stamp load emits.
		/// </summary>
		public static IObservable<Unit> LoadStampIcon()
		{
			return GetSpritesAsync(IconType.StampNormal, NormalStamp)
				.ContinueWith(GetSpritesAsync(IconType.StampObstacle, ObstacleStamp));
		}

    }

    /// <summary>
    /// Keeps one downloaded bundle per icon ID, with a reference added, until Dispose. Sprites are
    /// not cached, so each request loads the asset again from the cached bundle.
    /// </summary>
    internal class LargeIconLoader : System.IDisposable
    {
        /// <summary>
        /// e.g. ID "c001" becomes asset name "c001_l.png".
        /// </summary>
        private static readonly string ExtensionFormat = "{0}_l.png";
        private Dictionary<IconID, AssetBundle.AssetBundleDownloader> cache = new Dictionary<IconID, AssetBundle.AssetBundleDownloader>();

        public void Dispose()
        {
            foreach (var item in cache.Values)
            {
                // Drops the reference added when the bundle was cached, then releases the bundle.
                item.RemoveReference();
                item.Release();
            }
            cache.Clear();
        }

        static AssetPath ConvertToAssetName(IconID id)
        {
            return new AssetPath(string.Format(ExtensionFormat, id.Value));
        }

        public IObservable<Sprite> GetSpriteAsync(AssetBundlePath path, IconID iconId)
        {
            return LoadAssetBundleAsync(path, iconId)
                .ContinueWith(x => x.NotCacheLoadAssetAsync<Sprite>(ConvertToAssetName(iconId)));
        }

        private IObservable<AssetBundle.AssetBundleDownloader> LoadAssetBundleAsync(AssetBundlePath path, IconID iconId)
        {
            // The cache is keyed by ID rather than path, so a second request with the same ID gets
            // the first bundle whatever path it passes.
            if (cache.ContainsKey(iconId))
            {
                return Observable.Return(cache[iconId]);
            }

            // Progress and error callbacks are empty.
            return AssetBundle.Loader.CacheLoadAssetBundleAsync(path, () => { }, _ => { })

                .Select(ab =>
                {
                    // Re-checked because two overlapping requests for one ID can both miss the
                    // cache. Only the first to finish adds a reference and is stored. The later
                    // one is returned without a reference.
                    if (!cache.ContainsKey(iconId))
                    {
                        ab.AddReference();
                        cache.Add(iconId, ab);
                    }
                    return ab;
                });
        }
    }
}
