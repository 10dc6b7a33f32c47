// Stands in for Plugin.InAppBilling.InAppBillingImplementation: a billing service that answers unpaid.
// It connects, but no purchase is ever made: PurchaseAsync yields none (null, as for a purchase the
// person did not complete), unless a test's own call has set TestPurchase.
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling
{
    public class InAppBillingImplementation : IInAppBilling
    {
        /// <summary>The purchase the next PurchaseAsync yields; null (no purchase) unless a test sets it. Taken once.</summary>
        public static InAppBillingPurchase TestPurchase { get; set; }

        /// <summary>The billing screen's result, handed on by the activity; there is no billing screen here.</summary>
        public static void HandleActivityResult(int requestCode, Result resultCode, Intent data) { }

        public Task<bool> ConnectAsync(ItemType itemType) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            InAppBillingPurchase purchase = TestPurchase;
            TestPurchase = null;
            return Task.FromResult(purchase);
        }
    }
}
