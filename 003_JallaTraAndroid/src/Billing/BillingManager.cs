/*
 * Wraps the Play billing client for subscription plans. The constructor builds the client with
 * this object as its purchase listener and starts the connection. When setup succeeds, the product
 * ids are queried as subscriptions and their details are stored in mSkuDetails. MakePurchase
 * launches the store's flow for a sku found there, and OnPurchasesUpdated receives the outcome.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.BillingClient.Api;
using Android.Widget;

namespace JallaTra.Android.Billing
{
    /// <summary>
    /// The store's plans for this app (their details in mSkuDetails once the store answers) and their purchase.
    /// </summary>
    public class BillingManager : Java.Lang.Object, IPurchasesUpdatedListener, IBillingClientStateListener
    {
        readonly Activity activity;
        readonly IList<string> productIds;
        readonly BillingClient billingClient;

        public List<SkuDetails> mSkuDetails { get; private set; }

        public BillingManager(Activity activity, IList<string> productIds)
        {
            this.activity = activity;
            this.productIds = productIds;
            billingClient = BillingClient.NewBuilder(activity).SetListener(this).EnablePendingPurchases().Build();
            billingClient.StartConnection(this);
        }

        public async void OnBillingSetupFinished(BillingResult result)
        {
            // On a failed setup mSkuDetails stays null, and MakePurchase then does nothing.
            if (result.ResponseCode != BillingResponseCode.Ok)
            {
                return;
            }
            // Every product id is queried as a subscription, so ids of one-time products are not
            // among the results.
            var details = await billingClient.QuerySkuDetailsAsync(SkuDetailsParams.NewBuilder().SetSkusList(productIds).SetType(SkuType.Subs).Build());
            mSkuDetails = details.SkuDetails.ToList();
        }

        public void OnBillingServiceDisconnected()
        {
        }

        public void MakePurchase(string sku)
        {
            var details = mSkuDetails?.FirstOrDefault(product => product.Sku == sku);
            // Nothing happens until the details have arrived, or when the sku is not among them,
            // so a purchase asked for before the store answers is dropped without notice.
            if (details != null)
            {
                billingClient.LaunchBillingFlow(activity, BillingFlowParams.NewBuilder().SetSkuDetails(details).Build());
            }
        }

        /// <summary>a purchase that ended: unless it was paid, the user is told and keeps what he had.</summary>
        public void OnPurchasesUpdated(BillingResult result, IList<Purchase> purchases)
        {
            // A failed response, or an Ok one with no purchases, shows the toast. A completed
            // purchase shows nothing, and nothing else happens here.
            if (result.ResponseCode != BillingResponseCode.Ok || purchases == null || purchases.Count == 0)
            {
                Toast.MakeText(activity, "Purchase not completed.", ToastLength.Long).Show();
            }
        }
    }
}
