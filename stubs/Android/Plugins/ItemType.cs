// Stands in for Plugin.InAppBilling.Abstractions.ItemType: the kind of product bought.
namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType
    {
        InAppPurchase
    }
}
