namespace Galvezo.Asset
{
    /// <summary>
    /// 読み込むアセットバンドルの名前とバリエーション
    /// アセットバンドル名は小文字で扱う(manifestの名前と一致させる)
    /// </summary>
    public class AssetBundlePath
    {
        public AssetBundlePath(string name, params string[] variants)
        {
            // Null variants become an empty array, so callers can use Any() without a null check.
            // Variants are lowered later by the bundle loader.
            Name = name.ToLower();
            Variants = variants ?? new string[0];
        }

        /// <summary>アセットバンドル名 (例: effects/fx_hit_00)</summary>
        public string Name { get; private set; }

        /// <summary>優先順のバリエーション (manifest内の "名前.バリエーション" を解決する)</summary>
        public string[] Variants { get; private set; }
    }
}
