/*
 * Two independent flags that both default to false; neither constrains the other.
 */
namespace Galvezo.Purchase
{
    public struct PurchaseAgeAvailableResult
    {
        public bool IsChild;
        public bool Unregistered;
    }
}
