/*
 * Holds an asset name and a flag, both set at construction; AssetBundleDownloader uses only the
 * file-name part when IsSymbol is true.
 */
namespace Galvezo.Asset
{
    /// <summary>
    /// アセットバンドル内のアセット名
    /// isSymbol: パスではなくファイル名(シンボル)だけで指定している
    /// </summary>
    public class AssetPath
    {
        public AssetPath(string name, bool isSymbol = false)
        {
            Name = name;
            IsSymbol = isSymbol;
        }

        public string Name { get; private set; }

        public bool IsSymbol { get; private set; }
    }
}
