// Stands in for Plugin.InAppBilling.Abstractions.PurchaseState: the state of a purchase.
namespace Plugin.InAppBilling.Abstractions
{
    public enum PurchaseState
    {
        Purchased
    }
}
