// Stands in for the QuateMex SDK core: LinkPurchaseWrapper, the LinkPurchase implementation over the Link server API and the store bridge.
using System.Collections.Generic;
using QuateMex.Impl.Payment;

namespace QuateMex.Impl
{
    public class LinkPurchaseWrapper
    {
        private readonly LinkConfig config;
        private readonly LinkPurchaseAPI api;
        private readonly LinkPurchaseBridge bridge;
        private readonly LinkAuthWrapper auth;
        private readonly LinkPurchaseService service;

        public LinkPurchaseWrapper(LinkContext context, LinkAuthWrapper auth)
        {
            this.config = context.Config;
            this.api = context.PurchaseAPI;
            this.bridge = context.PurchaseBridge;
            this.auth = auth;
            this.service = new LinkPurchaseService(api, bridge, auth);
        }

        private string LinkSessionToken
        {
            get
            {
                var linkSessionToken = auth.GetLinkSessionToken();
                if (linkSessionToken == null)
                {
                    throw new LinkSessionTokenNotFoundException();
                }
                return linkSessionToken;
            }
        }

        /// <summary>
        /// ストアの初期化。結果はストアのブリッジが答える。
        /// </summary>
        public void Initialize(LinkPurchase.PurchaseInitializeCallback callback)
        {
            bridge.Initialize(config, result => callback(result.ToLinkResult()));
        }

        /// <summary>
        /// Link サーバーで課金が有効か、ストアが使えるかを調べる。
        /// </summary>
        public void CheckSettingAvailable(LinkPurchase.CheckSettingAvailableCallback callback)
        {
            api.CheckSettingAvailable((apiResult, isEnabled) =>
            {
                if (!apiResult.IsSuccess)
                {
                    callback(new LinkPurchaseSettingAvailableResult(LinkPurchaseSettingAvailableResultCode.Failure, apiResult));
                    return;
                }
                if (!isEnabled)
                {
                    callback(new LinkPurchaseSettingAvailableResult(LinkPurchaseSettingAvailableResultCode.ServerDisabled, apiResult));
                    return;
                }
                bridge.CheckStoreAvailable(result =>
                    callback(result.IsSuccess
                        ? LinkPurchaseSettingAvailableResult.Success()
                        : new LinkPurchaseSettingAvailableResult(LinkPurchaseSettingAvailableResultCode.Failure, result)));
            });
        }

        public void CheckAgeAvailable(LinkPurchase.CheckAgeAvailableCallback callback)
        {
            api.CheckAgeAvailable(LinkSessionToken, (apiResult, isChild) =>
            {
                LinkPurchaseAgeAvailableResultCode code;
                switch (apiResult.Code)
                {
                    case LinkAPIErrorCode.SUCCESS:
                        code = LinkPurchaseAgeAvailableResultCode.Success;
                        break;
                    case LinkAPIErrorCode.PURCHASE_BIRTH_DATE_NOT_REGISTERED:
                        code = LinkPurchaseAgeAvailableResultCode.Unregistered;
                        break;
                    default:
                        code = LinkPurchaseAgeAvailableResultCode.Failure;
                        break;
                }
                callback(new LinkPurchaseAgeAvailableResult(code, apiResult.IsSuccess ? null : apiResult), isChild);
            });
        }

        /// <summary>
        /// 年齢が未登録なら入力UIを出して登録する。
        /// </summary>
        public void CheckAgeAvailableWithUI(LinkPurchase.InputAgeWithUICallback callback)
        {
            CheckAgeAvailable((result, isChild) =>
            {
                if (result.Code == LinkPurchaseAgeAvailableResultCode.Unregistered)
                {
                    InputAgeWithUI(callback);
                    return;
                }
                callback(new LinkUIResult(result), isChild);
            });
        }

        public void InputAgeWithUI(LinkPurchase.InputAgeWithUICallback callback)
        {
            bridge.InputAgeUI((uiResult, year, month) =>
            {
                if (!uiResult.IsSuccess)
                {
                    callback(uiResult, false);
                    return;
                }
                InputAge(year, month, (result, isChild) => callback(new LinkUIResult(result), isChild));
            });
        }

        public void InputAgeUI(LinkPurchase.InputAgeUICallback callback)
        {
            bridge.InputAgeUI(callback);
        }

        public void InputAge(int year, int month, LinkPurchase.InputAgeCallback callback)
        {
            api.InputAge(LinkSessionToken, year, month, (apiResult, isChild) => callback(apiResult.ToLinkResult(), isChild));
        }

        public void RequestBirthDate(LinkPurchase.RequestBirthDateCallback callback)
        {
            api.RequestBirthDate(LinkSessionToken, (apiResult, year, month) => callback(apiResult.ToLinkResult(), year, month));
        }

        public void FetchProducts(IEnumerable<string> productIds, LinkPurchase.FetchProductsCallback callback)
        {
            bridge.FetchProducts(productIds, callback);
        }

        public void BuyProduct(string productId, string gameInfo, string worldName, LinkPurchase.BuyProductCallback callback)
        {
            service.StartProcess(new BuyProcess(service, productId, gameInfo, worldName, callback));
        }

        public void RestoreProducts(LinkPurchase.RestoreProductsCallback callback)
        {
            service.StartProcess(new RestoreProcess(service, callback));
        }

        public void ForceConsume(LinkPurchase.ForceConsumeCallback callback)
        {
            service.StartProcess(new ForceConsumeProcess(service, callback));
        }
    }
}
