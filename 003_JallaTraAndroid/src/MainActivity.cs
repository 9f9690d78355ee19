/*
 * Launcher activity that shows the main layout and runs the view model's Login on a pool thread.
 * Only when the login completes and returns true does it navigate to the start screen, on the UI
 * thread. It also creates the billing manager on first request and keeps that instance.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using JallaTra.Android.Billing;

namespace JallaTra.Android
{
    [Activity(Label = "@string/app_name", MainLauncher = true)]
    public class MainActivity : RGActivity
    {
        private BillingManager billingManager;

        /// <summary>the store's plans of this app (LineupHQ for DraftKings): its products and the four plan tiers.</summary>
        public override BillingManager GetBillingManager() => billingManager ??= new BillingManager(this,
            Constants.GetLHQDKProductIds().Concat(new[] { Constants.lhqdk_core_four_prod_id, Constants.lhqdk_specialist_prod_id }).ToList());

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);

            var mainViewModel = new ViewModelProvider(this).Get(Java.Lang.Class.FromType(typeof(MainViewModel))) as MainViewModel;
            Task.Run(() => mainViewModel.Login()).ContinueWith(login =>
            {
                // A faulted or cancelled login, or one returning false, leaves the activity on its
                // initial destination.
                if (login.Status == TaskStatus.RanToCompletion && login.Result)
                {
                    // Navigation touches views, so it is posted from the continuation's pool
                    // thread back to the UI thread.
                    RunOnUiThread(() => Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(Resource.Id.lhqStartFragment));
                }
            });
        }
    }
}
