// Stands in for Plugin.InAppBilling.Abstractions.IInAppBillingVerifyPurchase: an app's own check of a purchase
// (the app passes none).
namespace Plugin.InAppBilling.Abstractions
{
    public interface IInAppBillingVerifyPurchase
    {
    }
}
