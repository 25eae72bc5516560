/*
 * Abstract purchase bridge. Store operations report through callbacks, and resumed deliveries
 * reported by a subclass are announced through the OnResumeDelivery event.
 */
using System.Collections.Generic;

namespace QuateMex.Impl
{
    /// <summary>
    /// LINK Purchaseのブリッジ共通クラス
    /// </summary>
    public abstract class LinkPurchaseBridge
    {
        public abstract void Initialize(LinkConfig linkConfig, StoreCallback callback);

        public abstract void InputAgeUI(LinkPurchase.InputAgeUICallback callback);

        public abstract string GetStoreType();

        public abstract void CheckStoreAvailable(StoreCallback callback);

        public abstract void StorePurchase(string linkOrderId, string productId, StoreCallback callback);

        public abstract void StoreRestore(StoreCallback callback);

        public abstract void StoreConsume(Delivery delivery, StoreCallback callback);

        public abstract void FetchProducts(IEnumerable<string> productIds, LinkPurchase.FetchProductsCallback callback);

        /// <summary>
        /// 決済再開の通知を受け取るハンドラ
        /// </summary>
        public event OnResumeDeliveryListener OnResumeDelivery;

        /// <summary>
        /// ブリッジから決済再開通知を受け取る際に呼び出す
        /// </summary>
        protected void onResumeDelivery(Delivery delivery)
        {
            // With no subscriber the delivery is dropped without error. Subclasses call this
            // method because C# allows raising the event only inside the declaring class.
            if (OnResumeDelivery != null)
            {
                OnResumeDelivery(delivery);
            }
        }

        /// <summary>
        /// Receives a LinkBridgeResult whose code is SUCCESS when the operation succeeded.
        /// </summary>
        public delegate void StoreCallback(LinkBridgeResult result);
        public delegate void OnResumeDeliveryListener(Delivery delivery);
    }
}
