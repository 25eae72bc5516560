/*
 * Abstract contract for purchase-related calls: checking whether purchasing is enabled, checking
 * or registering the user's age, then issuing an order and completing it with a delivery. Each
 * call reports asynchronously through a delegate whose first argument is a LinkAPIResult.
 */
namespace QuateMex.Impl {
    public abstract class LinkPurchaseAPI {
        public delegate void CheckSettingAvailableCallback(LinkAPIResult apiResult, bool isEnabled);
        public delegate void CheckAgeAvailableCallback(LinkAPIResult apiResult, bool isChild);
        public delegate void InputAgeCallback(LinkAPIResult apiResult, bool isChild);
        /// <summary>
        /// Returns the registered birth year and month as separate ints, the same shape that
        /// InputAge accepts.
        /// </summary>
        public delegate void RequestBirthDateCallback(LinkAPIResult apiResult, int year, int month);
        public delegate void IssuePurchaseCallback(LinkAPIResult apiResult, string linkOrderId);
        public delegate void PurchaseOrderCallback(LinkAPIResult apiResult, DeliverResult deliverResult);

        public abstract void CheckSettingAvailable(CheckSettingAvailableCallback callback);
    
        public abstract void CheckAgeAvailable(string linkSessionToken, CheckAgeAvailableCallback callback);
        public abstract void InputAge(string linkSessionToken, int year, int month, InputAgeCallback callback);
        public abstract void RequestBirthDate(string linkSessionToken, RequestBirthDateCallback callback);
        /// <summary>
        /// Reports a link order id through its callback. PurchaseOrder then takes a Delivery and
        /// reports a DeliverResult.
        /// </summary>
        public abstract void IssuePurchaseOrder(string linkSessionToken, string gameInfo, string productId, string worldName, string storeType, IssuePurchaseCallback callback);
        public abstract void PurchaseOrder(string linkSessionToken, Delivery delivery, PurchaseOrderCallback callback);
    }
}
