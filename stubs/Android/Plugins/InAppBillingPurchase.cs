// Stands in for Plugin.InAppBilling.Abstractions.InAppBillingPurchase: a completed purchase.
namespace Plugin.InAppBilling.Abstractions
{
    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
    }
}
