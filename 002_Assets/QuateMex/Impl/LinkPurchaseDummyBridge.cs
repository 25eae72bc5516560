/*
 * Purchase bridge with no store behind it. Every operation calls its callback at once, on the
 * caller's thread, with a NOT_IMPLEMENTED result, and the store type is "dummy".
 */
using System.Collections.Generic;

namespace QuateMex.Impl
{
    public class LinkPurchaseDummyBridge : LinkPurchaseBridge
    {
        public LinkPurchaseDummyBridge() { }

        /// <summary>
        /// Unlike the Android bridge there is no single-initialization guard, so repeated calls
        /// simply report NOT_IMPLEMENTED again.
        /// </summary>
        public override void Initialize(LinkConfig linkConfig, StoreCallback callback)
        {
            callback(LinkBridgeResult.NotImplemented());
        }

        public override void InputAgeUI(LinkPurchase.InputAgeUICallback callback)
        {
            // Reports a failure wrapping NOT_IMPLEMENTED, with -1 for both year and month.
            callback(LinkUIResult.Failure(LinkBridgeResult.NotImplemented()), -1, -1);
        }

        public override string GetStoreType()
        {
            return "dummy";
        }

        public override void CheckStoreAvailable(StoreCallback callback)
        {
            callback(LinkBridgeResult.NotImplemented());
        }

        public override void StorePurchase(string linkOrderId, string productId, StoreCallback callback)
        {
            callback(LinkBridgeResult.NotImplemented());
        }

        public override void StoreRestore(StoreCallback callback)
        {
            callback(LinkBridgeResult.NotImplemented());
        }

        public override void StoreConsume(Delivery delivery, StoreCallback callback)
        {
            callback(LinkBridgeResult.NotImplemented());
        }

        public override void FetchProducts(IEnumerable<string> productIds, LinkPurchase.FetchProductsCallback callback)
        {
            // Passes null as the product list, whereas the Android bridge passes an empty list on
            // failure.
            callback(LinkBridgeResult.NotImplemented().ToLinkResult(), null);
        }
    }
}
