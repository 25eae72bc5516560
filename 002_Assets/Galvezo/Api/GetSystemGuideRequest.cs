/*
 * Fetches the system guide through the Rpc request of the same name. For each response, it applies
 * the network hosts, the master version and the Link configuration before emitting Unit. Because
 * Apply runs inside Select, nothing is applied until the returned observable is subscribed.
 */
using System;
using UniRx;
using QuateMex;
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using Galvezo.Utility.Config;

namespace Galvezo.Api
{
    /// <summary>
    /// システムガイドを取得し、接続先（キャッシュ・AssetBundle・NTP）、マスターバージョン、Linkの設定に反映する
    /// </summary>
    public class GetSystemGuideRequest
    {
        public IObservable<Unit> Send()
        {
            // Qualified because this class shares its name with the request it wraps.
            return new Network.Rpc.GetSystemGuideRequest()
                .Send()
                .Select(x =>
                {
                    Apply(x.response);
                    return Unit.Default;
                });
        }

        static void Apply(GetSystemGuideResponseData guide)
        {
            // APIアドレスはそのままに、キャッシュ・AssetBundle・NTPサーバーを登録する
            NetworkHost.SetAddress(NetworkHost.ApiUri, guide.CacheServerUrl, guide.AssetbundleUrl, guide.NTPServerHost, guide.NTPServerPort);

            // 以後のリクエストヘッダ(MASTER-VERSION)に使う
            SceneShared.Instance.Set(SceneSharedKey.MasterVersion, guide.MasterVersion);

            // Link（認証・課金）の接続設定
            LinkSystem.Initialize(new LinkConfig(guide.LinkBearerToken, guide.LinkBaseUrl, null, guide.LinkPurchaseBase64PublicKey));
        }
    }
}
