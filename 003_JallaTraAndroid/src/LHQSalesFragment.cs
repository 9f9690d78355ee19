/*
 * Sales page for one premium sport. The sport id from the arguments goes into a fragment-scoped
 * view model, whose sport id live data retitles the page while resumed. The plans button opens a
 * plans dialog, limited to the bundles and this sport's own plan, with the activity's billing
 * manager.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using JallaTra.Android.Billing;

namespace JallaTra.Android
{
    /// <summary>
    /// The sales page behind "Get Access": the premium sport of SPORT_ID_KEY, and its plans (LHQViewPlansFragment).
    /// </summary>
    public class LHQSalesFragment : AndroidX.Fragment.App.Fragment, IObserver
    {
        private LHQSalesViewModel viewModel;
        private BillingManager billingManager;
        private TextView sportName;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Scoped to this fragment, not the activity, so each sales page keeps its own current
            // sport.
            viewModel = new ViewModelProvider(this).Get(Java.Lang.Class.FromType(typeof(LHQSalesViewModel))) as LHQSalesViewModel;
            // The default of 1 applies both when the key is missing and when there are no
            // arguments at all.
            viewModel.setCurrentSportId(Arguments?.GetInt("SPORT_ID_KEY", 1) ?? 1);
            // This is null when the host is not an RGActivity, and the plans dialog then gets a
            // null billing manager.
            billingManager = (Activity as RGActivity)?.GetBillingManager();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.LHQSalesFragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            sportName = view.FindViewById<TextView>(Resource.Id.sales_sport_name);
            view.FindViewById<Button>(Resource.Id.view_plans_button).Click += (sender, args) => ShowPlans();
        }

        public override void OnResume()
        {
            base.OnResume();
            viewModel.currentSportId.Observe(this, this);
        }

        public override void OnPause()
        {
            base.OnPause();
            viewModel.currentSportId.RemoveObserver(this);
        }

        public void OnChanged(Java.Lang.Object p0)
        {
            // The name comes from the view model's current sport, not from the delivered value;
            // with no sport the title is "LineupHQ Premium " alone.
            sportName.Text = "LineupHQ Premium " + viewModel.currentSport?.Name;
        }

        /// <summary>the plans: the bundles and this sport's monthly plan (the other sports' are left out).</summary>
        private void ShowPlans()
        {
            var bundle = new Bundle();
            // Excludes every individual-sport id that lacks ".lhqdk.<hashtag>."; e.g. with hashtag
            // "NFL" only ids containing ".lhqdk.nfl." stay offered.
            bundle.PutStringArrayList(LHQViewPlansFragment.EXCLUDED_PRODUCTS, Constants.lhqdk_individual_sport_ids
                .Where(id => !id.Contains(".lhqdk." + viewModel.currentSport?.Hashtag?.ToLower() + ".")).ToList());
            bundle.PutStringArrayList(LHQViewPlansFragment.PROMOTED_PRODUCTS, new List<string> { Constants.lhqdk_core_four_prod_id, Constants.lhqdk_core_four_plus_specialist_prod_id });
            var plans = LHQViewPlansFragment.NewInstance(bundle);
            plans.mBillingManager = billingManager;
            plans.Show(ChildFragmentManager, "plans");
        }
    }
}
