/*
 * Holds the config, the two server APIs and the six native bridges that the SDK's wrappers take
 * their dependencies from. Create fills every property, replacing each null argument with a
 * default. The defaults are web APIs for the servers, Android bridges for UI, auth, purchase, deep
 * link and logging, and a dummy for the environment. The setters are private, so code outside the
 * class cannot change a context once built.
 */
namespace QuateMex.Impl
{
    /// <summary>
    /// LINK SDKの各レイヤが依存する環境のことを指します。
    /// サーバAPIやブリッジの切り替えなどに使います。
    /// </summary>
    public class LinkContext
    {
        /// <summary>
        /// A context made directly with this constructor has every property null, because only
        /// Create's initializer sets them.
        /// </summary>
        public LinkContext()
        {
        }

        public LinkConfig Config { get; private set; }

        public LinkAuthAPI AuthAPI { get; private set; }

        public LinkPurchaseAPI PurchaseAPI { get; private set; }

        public LinkUIBridge UIBridge { get; private set; }

        public LinkAuthBridge AuthBridge { get; private set; }

        public LinkPurchaseBridge PurchaseBridge { get; private set; }

        public LinkDeepLinkBridge DeepLinkBridge { get; private set; }

        public LinkEnvironmentBridge EnvBridge { get; private set; }

        public LinkLoggerBridge LoggerBridge { get; private set; }

        /// <summary>
        /// 実行環境を指定して、 <see cref="LinkContext"/> を作成する。 省略されたパラメーターは実機のロジックを使用し（Auth系、UI系、Purchase系、DeepLink系、Logger系は Android で実装されたブリッジが使用されます）、Environment系はダミー実装を使用します。
        /// </summary>
        /// <param name="config">実行環境となる <see cref="LinkConfig"/> を指定する。</param>
        /// <param name="authAPI">Authサーバーにアクセスする <see cref="LinkAuthAPI"/> を指定する。</param>
        /// <param name="purchaseAPI">Purchaseサーバーにアクセスする <see cref="LinkPurchaseAPI"/> を指定する。</param>
        /// <param name="uiBridge">LINKのダイアログ等を実装する <see cref="LinkUIBridge"/> を指定する。</param>
        /// <param name="authBridge">権限関係の制御を行うネイティブブリッジ <see cref="LinkAuthBridge"/> を指定する。</param>
        /// <param name="purchaseBridge">決済サービスとの接続を行うネイティブブリッジ <see cref="LinkPurchaseBridge"/> を指定する。</param>
        /// <param name="deepLinkBridge">DeepLinkの処理を行うネイティブブリッジ <see cref="LinkDeepLinkBridge"/> を指定する。</param>
        /// <param name="envBridge">外的環境とのやりとりを行うネイティブブリッジ <see cref="LinkEnvironmentBridge"/> を指定する。</param>
        public static LinkContext Create(LinkConfig config, LinkAuthAPI authAPI = null, LinkPurchaseAPI purchaseAPI = null, LinkUIBridge uiBridge = null, LinkAuthBridge authBridge = null, LinkPurchaseBridge purchaseBridge = null, LinkDeepLinkBridge deepLinkBridge = null, LinkEnvironmentBridge envBridge = null, LinkLoggerBridge loggerBridge = null)
        {
            // The object initializer can use the private setters because it runs inside the class.
            // Defaults are constructed on each call, so two contexts created without a given
            // bridge get two separate bridge objects. The config is passed to the web API
            // constructors without a null check here.
            return new LinkContext()
            {
                Config = config,
                AuthAPI = authAPI != null ? authAPI : new LinkAuthWebAPI(config),
                PurchaseAPI = purchaseAPI != null ? purchaseAPI : new LinkPurchaseWebAPI(config),

                UIBridge = uiBridge != null ? uiBridge : new LinkUIAndroidBridge(),
                AuthBridge = authBridge != null ? authBridge : new LinkAuthAndroidBridge(),
                PurchaseBridge = purchaseBridge != null ? purchaseBridge : new LinkPurchaseAndroidBridge(),
                DeepLinkBridge = deepLinkBridge != null ? deepLinkBridge : new LinkDeepLinkAndroidBridge(),
                EnvBridge = envBridge != null ? envBridge : new LinkEnvironmentDummyBridge(),
                LoggerBridge = loggerBridge != null ? loggerBridge : new LinkLoggerAndroidBridge(),
            };
        }
    }
}
