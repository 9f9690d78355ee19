// Stand-in for the Google Play Billing client binding (Xamarin.Android.Google.BillingClient; Google Play is not
// available on Linux): products come from a catalogue file (Billing/catalogue.json); every purchase ends unpaid.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Android.BillingClient.Api
{
    public enum BillingResponseCode
    {
        Ok = 0,
        UserCancelled = 1,
        ServiceUnavailable = 2,
        ItemUnavailable = 4,
        Error = 6,
    }

    public sealed class BillingResult : Java.Lang.Object
    {
        internal BillingResult(BillingResponseCode code) { ResponseCode = code; }

        public BillingResponseCode ResponseCode { get; }
    }

    public interface IPurchasesUpdatedListener
    {
        void OnPurchasesUpdated(BillingResult result, IList<Purchase> purchases);
    }

    public interface IBillingClientStateListener
    {
        void OnBillingSetupFinished(BillingResult result);
        void OnBillingServiceDisconnected();
    }

    public sealed class Purchase : Java.Lang.Object
    {
    }

    /// <summary>A product of the store (the subscription plans): the legacy SkuDetails, with the ProductDetails members the app calls.</summary>
    public sealed class SkuDetails : Java.Lang.Object
    {
        public string Sku { get; internal set; }
        public string ProductId => Sku;
        public string Title { get; internal set; }
        public string Description { get; internal set; }
        public string Price { get; internal set; }
        public long PriceAmountMicros { get; internal set; }

        /// <summary>
        /// Every product gets offer details here, subscriptions included, whereas ProductDetails
        /// gives null for a product that is not one-time.
        /// </summary>
        public OneTimePurchaseOfferDetails GetOneTimePurchaseOfferDetails() => new OneTimePurchaseOfferDetails(PriceAmountMicros);

        public sealed class OneTimePurchaseOfferDetails : Java.Lang.Object
        {
            internal OneTimePurchaseOfferDetails(long micros) { PriceAmountMicros = micros; }

            public long PriceAmountMicros { get; }
        }
    }

    public sealed class QuerySkuDetailsResult : Java.Lang.Object
    {
        internal QuerySkuDetailsResult(BillingResult result, IList<SkuDetails> details)
        {
            Result = result;
            SkuDetails = details;
        }

        public BillingResult Result { get; }
        public IList<SkuDetails> SkuDetails { get; }
    }

    public sealed class SkuDetailsParams : Java.Lang.Object
    {
        internal List<string> Skus = new List<string>();

        public static Builder NewBuilder() => new Builder();

        public sealed class Builder : Java.Lang.Object
        {
            readonly SkuDetailsParams built = new SkuDetailsParams();

            public Builder SetSkusList(IList<string> skus)
            {
                built.Skus = skus.ToList();
                return this;
            }

            /// <summary>
            /// The product type is ignored, so a query matches catalogue entries of any kind.
            /// </summary>
            public Builder SetType(string type) => this;

            public SkuDetailsParams Build() => built;
        }
    }

    public sealed class BillingFlowParams : Java.Lang.Object
    {
        internal SkuDetails Details;

        public static Builder NewBuilder() => new Builder();

        public sealed class Builder : Java.Lang.Object
        {
            readonly BillingFlowParams built = new BillingFlowParams();

            public Builder SetSkuDetails(SkuDetails details)
            {
                built.Details = details;
                return this;
            }

            public BillingFlowParams Build() => built;
        }
    }

    public static class SkuType
    {
        public const string Subs = "subs";
        public const string Inapp = "inapp";
    }

    public class BillingClient : Java.Lang.Object
    {
        IPurchasesUpdatedListener listener;

        BillingClient() { }

        public static Builder NewBuilder(Context context) => new Builder();

        /// <summary>
        /// Setup always reports Ok, posted to the device. OnBillingServiceDisconnected is never
        /// called.
        /// </summary>
        public void StartConnection(IBillingClientStateListener stateListener) =>
            AndroidStubs.Device.Require.Post(() => stateListener.OnBillingSetupFinished(new BillingResult(BillingResponseCode.Ok)));

        /// <summary>The catalogue's products among those asked for.</summary>
        public Task<QuerySkuDetailsResult> QuerySkuDetailsAsync(SkuDetailsParams skuParams)
        {
            using var stream = typeof(BillingClient).Assembly.GetManifestResourceStream("Billing/catalogue.json");
            var catalogue = JsonDocument.Parse(stream).RootElement.EnumerateArray().Select(p => new SkuDetails
            {
                Sku = p.GetProperty("sku").GetString(),
                Title = p.GetProperty("title").GetString(),
                Description = p.GetProperty("description").GetString(),
                Price = p.GetProperty("price").GetString(),
                PriceAmountMicros = p.GetProperty("priceAmountMicros").GetInt64(),
            });
            IList<SkuDetails> found = catalogue.Where(p => skuParams.Skus.Contains(p.Sku)).ToList();
            return Task.FromResult(new QuerySkuDetailsResult(new BillingResult(BillingResponseCode.Ok), found));
        }

        /// <summary>The store's purchase screen: here the user never pays, so the listener hears UserCancelled.</summary>
        public BillingResult LaunchBillingFlow(Activity activity, BillingFlowParams flowParams)
        {
            var device = AndroidStubs.Device.Require;
            device.Print("billing: purchase " + flowParams.Details?.Sku + " not completed");
            device.Post(() => listener?.OnPurchasesUpdated(new BillingResult(BillingResponseCode.UserCancelled), null));
            return new BillingResult(BillingResponseCode.Ok);
        }

        public sealed class Builder : Java.Lang.Object
        {
            readonly BillingClient built = new BillingClient();

            public Builder SetListener(IPurchasesUpdatedListener listener)
            {
                built.listener = listener;
                return this;
            }

            public Builder EnablePendingPurchases() => this;

            /// <summary>
            /// Unlike the Play library's builder, Build never checks that a purchases listener was
            /// set or that pending purchases were enabled.
            /// </summary>
            public BillingClient Build() => built;
        }
    }
}
