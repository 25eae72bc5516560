// Stands in for the store (Google Play, App Store) behind the QuateMex SDK's purchase bridge: it starts, is available, lists
// the products asked for (by their ids) and has nothing to restore, but it cannot buy: a purchase and a consume answer as the
// tree's dummy bridge does (not implemented), so no purchase goes through.
using System.Collections.Generic;
using System.Linq;

namespace QuateMex.Impl
{
    public class LinkPurchaseStoreBridge : LinkPurchaseDummyBridge
    {
        public override void Initialize(LinkConfig linkConfig, StoreCallback callback)
        {
            callback(LinkBridgeResult.Success());
        }

        public override void CheckStoreAvailable(StoreCallback callback)
        {
            callback(LinkBridgeResult.Success());
        }

        public override void StoreRestore(StoreCallback callback)
        {
            callback(LinkBridgeResult.Success());
        }

        public override void FetchProducts(IEnumerable<string> productIds, LinkPurchase.FetchProductsCallback callback)
        {
            callback(LinkResult.Success(), productIds.Select(id => new ProductInfo(id, id, string.Empty, 0m, string.Empty)).ToList());
        }
    }
}
