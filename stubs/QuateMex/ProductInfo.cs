// Stands in for the QuateMex SDK core: a store product as the store lists it.
namespace QuateMex
{
    public class ProductInfo
    {
        public ProductInfo(string productId, string title, string localizedPrice, decimal price, string description)
        {
            ProductId = productId;
            Title = title;
            LocalizedPrice = localizedPrice;
            Price = price;
            Description = description;
        }

        public string ProductId { get; private set; }
        public string Title { get; private set; }
        public string LocalizedPrice { get; private set; }
        public decimal Price { get; private set; }
        public string Description { get; private set; }
    }
}
