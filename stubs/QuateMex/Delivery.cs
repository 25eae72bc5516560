// Stands in for the QuateMex SDK core: one store purchase to be delivered (order id, product, store receipt).
namespace QuateMex.Impl
{
    public class Delivery
    {
        public Delivery(
            string linkOrderId, string productId, string storeType,
            string receipt = null, string storeTransactionId = null, string signature = null, string linkOrderIdStoredType = null
        )
        {
            LinkOrderId = linkOrderId;
            ProductId = productId;
            StoreType = storeType;
            Receipt = receipt;
            StoreTransactionId = storeTransactionId;
            Signature = signature;
            LinkOrderIdStoredType = linkOrderIdStoredType;
        }

        public string LinkOrderId { get; private set; }
        public string ProductId { get; private set; }
        public string StoreType { get; private set; }
        public string Receipt { get; private set; }
        public string StoreTransactionId { get; private set; }
        public string Signature { get; private set; }
        public string LinkOrderIdStoredType { get; private set; }

        public override string ToString()
        {
            return string.Format("[Delivery {0} {1} {2}]", LinkOrderId, ProductId, StoreType);
        }
    }
}
