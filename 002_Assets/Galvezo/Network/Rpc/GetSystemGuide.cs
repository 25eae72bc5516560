/*
 * Fetches client configuration through a parameterless GET. The reply holds cache, asset bundle
 * and link base URLs, an NTP host and port, client and master version strings, and values used for
 * link requests and purchase verification.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class GetSystemGuideRequest : WebAPIRequest<GetSystemGuideResponse>
    {
        public override string Uri => "/get_system_guide";

        public override HTTPMethod Method => HTTPMethod.Get;

        public override byte[] Serialized => new byte[] { 0xc0 };
    }
    public class GetSystemGuideResponseData
    {
        [SerializeInfo("CacheServerUrl")]
        public string CacheServerUrl { get; set; }
        [SerializeInfo("AssetbundleUrl")]
        public string AssetbundleUrl { get; set; }
        [SerializeInfo("NTPServerHost")]
        public string NTPServerHost { get; set; }
        /// <summary>
        /// The port comes as an int next to the host string, so the two must be combined to reach
        /// the time server.
        /// </summary>
        [SerializeInfo("NTPServerPort")]
        public int NTPServerPort { get; set; }
        [SerializeInfo("ClientVersion")]
        public string ClientVersion { get; set; }
        [SerializeInfo("MasterVersion")]
        public string MasterVersion { get; set; }
        [SerializeInfo("LinkBaseUrl")]
        public string LinkBaseUrl { get; set; }
        /// <summary>
        /// This value arrives in the response body, so anything that logs or caches the response
        /// also holds it.
        /// </summary>
        [SerializeInfo("LinkBearerToken")]
        public string LinkBearerToken { get; set; }
        /// <summary>
        /// Despite the Base64 in its name, this is deserialized as a plain string; decoding it is
        /// left to the caller.
        /// </summary>
        [SerializeInfo("LinkPurchaseBase64PublicKey")]
        public string LinkPurchaseBase64PublicKey { get; set; }
    }
    public class GetSystemGuideResponse
    {
        [SerializeInfo("response")]
        public GetSystemGuideResponseData response { get; set; }
    }
}
