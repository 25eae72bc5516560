/*
 * Holds a product id with paid and free GStone counts and a separate int price for each store.
 */
namespace Galvezo.Generic.StoreProduct
{
    public struct StoreProductSetting
    {
        public string ProductId;
        public int PaidGStoneCount;
        public int FreeGStoneCount;
        public int AppStorePrice;
        public int GooglePlayPrice;
    }
}
