/*
 * Shows a bottom sheet that lists the billing manager's cached product details as tappable rows,
 * and each tap starts a purchase for that row's SKU. OnCreate reads the excluded and promoted ID
 * lists from the arguments bundle. OnViewCreated then finds the row holder and builds all rows in
 * a single pass, so mBillingManager and its details must be ready before the view is created. If
 * the details are null, the sheet stays empty. OnCreateDialog forces the sheet fully open each
 * time it is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using Google.Android.Material.BottomSheet;
using Java.Lang;
using JallaTra.Android;
using JallaTra.Android.Billing;
using SharedQB;

namespace JallaTra.Android
{

    public class LHQViewPlansFragment :  BottomSheetDialogFragment
    {

        /// <summary>
        /// These are the bundle keys that OnCreate reads. Callers fill a Bundle with them and pass
        /// it to NewInstance.
        /// </summary>
        public const string PROMOTED_PRODUCTS = "PROMOTED_PRODUCTS";
        public const string EXCLUDED_PRODUCTS = "EXCLUDED_PRODUCTS";
        public const string IS_NASCAR = "IS_NASCAR";


        /// <summary>
        /// The caller assigns this after construction, because it is not part of the arguments. It
        /// is read when rows are built and again on every click.
        /// </summary>
        public BillingManager mBillingManager { get; set; }
        bool isNascar;

        string mSingleSiteProductId;
        string mComboProductId;
        LinearLayout productButtonHolder;

        /// <summary>
        /// Both lists start empty so the Contains checks still work when Arguments is null and
        /// OnCreate returns early.
        /// </summary>
        List<string> excludedProductIds = new List<string>();
        List<string> promotedProductIds = new List<string>();

        public static LHQViewPlansFragment NewInstance(Bundle bundle){
            return new LHQViewPlansFragment
            {
                Arguments = bundle
            };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.LHQViewPlansFragment, container, false);

        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments == null){
                return;
            }
            isNascar = Arguments.GetBoolean(LHQViewPlansFragment.IS_NASCAR);
            excludedProductIds = Arguments.GetStringArrayList(LHQViewPlansFragment.EXCLUDED_PRODUCTS).ToList();
            promotedProductIds = Arguments.GetStringArrayList(LHQViewPlansFragment.PROMOTED_PRODUCTS).ToList();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The holder must be found before GetProductDetails runs, because CreateProductButton
            // appends every row to it.
            productButtonHolder = view.FindViewById<LinearLayout>(Resource.Id.product_button_holder);

            GetProductDetails();
        }

        /// <summary>
        /// Sorts the cached details by one-time offer price in micros, ascending, and builds a row
        /// for each one not excluded by ProductId. For example, offers of 4.99 (4,990,000 micros)
        /// and 1.99 (1,990,000) produce the 1.99 row first.
        /// </summary>
        void GetProductDetails(){
            if (mBillingManager?.mSkuDetails == null)
            {
                return;
            }
            var sorted = mBillingManager?.mSkuDetails.OrderBy(details => details?.GetOneTimePurchaseOfferDetails().PriceAmountMicros);
            foreach (var productDetails in sorted)
            {
                if(!excludedProductIds.Contains(productDetails.ProductId)){
                    Log.Info(Class.SimpleName, "product: " + productDetails.Title);
                    CreateProductButton(productDetails);
                }

            }
        }

        void CreateProductButton(global::Android.BillingClient.Api.SkuDetails productDetails){

            // Converts 15 dp to pixels, and the +0.5 rounds to the nearest pixel. At density 2.0
            // this gives 15*2+0.5 = 30.5, which truncates to a 30 px bottom margin.
            float scale = View.Context.Resources.DisplayMetrics.Density;
            int padInPx = (int)(15 * scale + 0.5f);
            // The row is inflated without a parent, so its width and margin come only from the
            // layout params assigned below.
            View productView = LayoutInflater.Inflate(Resource.Layout.lhq_product_button, null);
            var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { BottomMargin = padInPx };
            if(productView == null){
                return;
            }
            productView.LayoutParameters = layoutParams;
            TextView productTitle = productView.FindViewById<TextView>(Resource.Id.product_title);
            if(productTitle != null){
                // Keeps only the text before the first '('. A title such as "Basic (App)" becomes
                // "Basic " with the trailing space kept, and a title with no '(' is kept whole.
                productTitle.Text = productDetails.Title.Split('(')[0];
            }

            TextView productDetailsView = productView.FindViewById<TextView>(Resource.Id.product_details);
            if (productDetailsView != null){
                productDetailsView.Text = productDetails.Description;
            }

            TextView productPrice = productView.FindViewById<TextView>(Resource.Id.product_price);
            if (productPrice != null)
            {
                productPrice.Text = productDetails.Price + "/mo";
                if(productDetails.Price.Equals("$9.99")){
                    productPrice.Text = "$19.99/mo";
                }
            }

            ImageView productIcon = productView.FindViewById<ImageView>(Resource.Id.product_icon);
            if(productIcon != null){
                // The icon depends on a case-insensitive "single" substring in the SKU.
                productIcon.SetImageResource(productDetails.Sku.ToLower().Contains("single") ? Resource.Drawable.ic_single_lineup : Resource.Drawable.ic_multiple_lineups);
            }
            Group productUpsellGroup = productView.FindViewById<Group>(Resource.Id.upsell_group);
            TextView productUpsellLabel = productView.FindViewById<TextView>(Resource.Id.upsell_label);
            // A promoted SKU shows both the upsell group and its label. Any other SKU hides both,
            // so the row takes no space for them.
            if (promotedProductIds.Contains(productDetails.Sku))
            {
                if (productUpsellGroup != null)
                {
                    productUpsellGroup.Visibility = ViewStates.Visible;
                }
                if(productUpsellLabel != null){
                    productUpsellLabel.Visibility = ViewStates.Visible;
                    // The label text can be null when the SKU matches neither known substring.
                    productUpsellLabel.Text = GetUpSellText(productDetails.Sku);
                }
            }else{
                if (productUpsellGroup != null)
                {
                    productUpsellGroup.Visibility = ViewStates.Gone;
                }
                if (productUpsellLabel != null)
                {
                    productUpsellLabel.Visibility = ViewStates.Gone;
                }
            }

            // The handler captures this row's details and looks up mBillingManager only when the
            // tap happens.
            productView.Click += (sender, args) =>
            {
                mBillingManager.MakePurchase(productDetails.Sku);
            };

            productButtonHolder.AddView(productView);
        }

        /// <summary>
        /// Order matters here: the "corefour.subscription" check runs first, so a SKU matching both
        /// returns "MOST POPULAR". For example, "x.corefourplus.y" matches only the second check
        /// and returns "BEST VALUE".
        /// </summary>
        static string GetUpSellText(string sku){
            if (sku.Contains("corefour.subscription"))
            {
                return "MOST POPULAR";
            }else if(sku.Contains("corefourplus")){
                return "BEST VALUE";
            }
            return null;
        }

        public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {

            global::Android.App.Dialog dialog =  base.OnCreateDialog(savedInstanceState);

            // The sheet container is available only once the dialog is shown. It is then expanded,
            // and its peek height is set to the fragment's root view height so it opens fully
            // rather than partly.
            dialog.ShowEvent += (sender, args) =>
            {
                var bottomSheetDialog = (BottomSheetDialog)dialog;
                var bottomSheet = bottomSheetDialog.FindViewById<FrameLayout>(Resource.Id.design_bottom_sheet);
                var behavior = BottomSheetBehavior.From(bottomSheet);
                behavior.State = BottomSheetBehavior.StateExpanded;
                behavior.PeekHeight = View.Height;
                behavior.FitToContents = true;
            };

            return dialog;
        }

    

        /// <summary>
        /// Buys by ID directly, taking the same purchase path as a row tap.
        /// </summary>
        public void buyProduct(string prod_id){
            this.mBillingManager.MakePurchase(prod_id);
        }



    }
}
