/*
 * Abstract auth bridge. An implementation is set up from a LinkConfig, supplies an IDFV string,
 * and reads and writes the device token.
 */
namespace QuateMex.Impl
{
    /// <summary>
    /// LINK Authのブリッジ共通クラス
    /// </summary>
    public abstract class LinkAuthBridge
    {
        public abstract void Initialize(LinkConfig linkConfig);

        public abstract string GetIdfv();

        /* LINK Device Tokenに対する参照, 排他の制約は、原則、ブリッジを呼び出すレイヤの責任とする。*/
        public abstract string GetLinkDeviceToken();
        public abstract void SetLinkDeviceToken(string linkDeviceToken);
    }
}
