/*
 * Lists the sports for the preferred site and routes the user to slate selection when they have
 * access. OnResume observes the view model's sportList and starts loading the sports on a pool
 * thread; OnChanged then sets the adapter and the click handler. A click stores the picked sport
 * as PreferredSport and checks access; without access a dialog offers a way to the purchase
 * screen, which gets the sport id in its bundle. The constructor that takes a site sets
 * PreferredSite before any view is made.
 */
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using JallaTra.Android.Models;
using JallaTra.Core.Models;
using SharedQB;
using static AndroidX.Lifecycle.Observer;

using Task = System.Threading.Tasks.Task;
using TaskCanceledException = System.Threading.Tasks.TaskCanceledException;

namespace JallaTra.Android
{
    public class LHQSportSelectFragment : AndroidX.Fragment.App.Fragment, IObserver
    {
        public ListView listView;
        private TextView siteLabel;
        private ImageView siteIcon;
        private ProgressBar progressBar;
        public string mPromoStartDate;
        public string mPromoEndDate;

        private NavController navController;
        private LHQSportSelectViewModel viewModel;

        private bool firstTime = true;

        public LHQSportSelectFragment() : base()
        {
        }

        /// <summary>
        /// With no site given, the preferred site stays as it is.
        /// </summary>
        public LHQSportSelectFragment(long? site = null) : base()
        {
            if (site.HasValue)
            {
                DataManager.Manager.PreferredSite = DataManager.Manager.GetLHQXSite(site.Value);
            }
        }

        private void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Uses the same fallback list as OnChanged when the view model has no sports, so the
            // clicked position indexes the list that is shown.
            DataManager.Manager.PreferredSport = (viewModel.GetCurrentSports() ?? DataManager.Manager.LHQXSports.ToList())[e.Position];

            // Access comes from the sport and the multi-builder flag set on the slate screen, or
            // from the product being free; one sport id also needs a specific product, and without
            // it the no-access dialog shows.
            if (DataManager.Manager.checkForAccessBySport((int)DataManager.Manager.PreferredSport.Id,
                    LHQManager.isMultiBuilder)
                || viewModel.isProductFree())
            {
                if (DataManager.Manager.PreferredSport.Id == 5)
                {
                    if (DataManager.Manager.hasProductWithId(336))
                    {
                        navController.Navigate(Resource.Id.lhqSlateSelectFragment);
                    }
                    else
                    {
                        ShowNoAccessDialog();
                    }
                }
                else
                {
                    navController.Navigate(Resource.Id.lhqSlateSelectFragment);
                }
            }
            else
            {
                ShowNoAccessDialog();
            }
        }

        private void ShowNoAccessDialog()
        {
            // Declared first so the Ok delegate can capture it; Create assigns it before the
            // dialog shows.
            AlertDialog dialog = null;
            var alert = new AlertDialog.Builder(Activity);
            alert.SetTitle("Error");
            alert.SetMessage("You don't have access to that sport.");
            alert.SetNeutralButton("Ok",
                delegate(object o, DialogClickEventArgs args) { dialog.Dismiss(); });
            alert.SetPositiveButton("Get Access",
                (sender, args) =>
                {
                    EventLogger.Logger.logEvent("lhqx_sports_page_premium_clicked");
                    NavigateToPurchaseFragment();
                });
            dialog = alert.Create();
            dialog.Show();
        }

        private void NavigateToPurchaseFragment()
        {
            EventLogger.Logger.logEvent("sport_select_get_access_clicked");
            var bundle = new Bundle();
            // The purchase screen gets the preferred sport id under this key.
            bundle.PutInt("SPORT_ID_KEY", (int)DataManager.Manager.PreferredSport.Id);
            navController.Navigate(Resource.Id.lhqSalesFragment, bundle);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            viewModel = new ViewModelProvider(this).Get(Java.Lang.Class.FromType(typeof(LHQSportSelectViewModel))) as LHQSportSelectViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.LHQSportSelectFragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            progressBar = Activity.FindViewById<ProgressBar>(Resource.Id.progress_bar);
            siteLabel = (TextView)view.FindViewById(Resource.Id.site_sport_name);
            siteIcon = (ImageView)view.FindViewById(Resource.Id.site_icon);
            listView = view.FindViewById<ListView>(Resource.Id.myListView);

            // Each known site id sets its own label and icon; any other id leaves the layout
            // defaults.
            switch (DataManager.Manager.PreferredSite.Id)
            {
                case 2:
                    siteLabel.Text = "FANDUEL - Active Sports";
                    siteIcon.SetImageDrawable(ContextCompat.GetDrawable(Activity, Resource.Drawable.fd));
                    break;
                case 20:
                    siteLabel.Text = "DRAFTKINGS - Active Sports";
                    siteIcon.SetImageDrawable(ContextCompat.GetDrawable(Activity, Resource.Drawable.dk));
                    break;
                case 43:
                    siteLabel.Text = "FANTASYDRAFT - Active Sports";
                    siteIcon.SetImageDrawable(ContextCompat.GetDrawable(Activity, Resource.Drawable.fdft));
                    break;
                case 50:
                    siteLabel.Text = "YAHOO - Active Sports";
                    siteIcon.SetImageDrawable(ContextCompat.GetDrawable(Activity, Resource.Drawable.yahoo_white));
                    break;
                case 71:
                    siteLabel.Text = "SUPERDRAFT - Active Sports";
                    siteIcon.SetImageDrawable(ContextCompat.GetDrawable(Activity, Resource.Drawable.superdraft));
                    break;
                case 79:
                    siteLabel.Text = "OWNERSBOX - Active Sports";
                    siteIcon.SetImageDrawable(ContextCompat.GetDrawable(Activity, Resource.Drawable.ownersbox));
                    break;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(Activity, "LHQSportSelectPage");
            navController = Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment);
            // Observes first and then starts the load, so the loaded sports arrive through
            // OnChanged.
            viewModel.sportList.Observe(this, this); 
            progressBar.Visibility = ViewStates.Gone;
            // The task's result is not used; the data reaches the screen only through sportList.
            Task.Run(() =>
            {
                return viewModel.getLHQXSports();
            });
        }

        public void OnChanged(Java.Lang.Object p0)
        {
            if (p0 is LHQDynamicSportList sports)
            {
                // Detaching before attaching keeps repeated updates from stacking handlers on the
                // list view.
                listView.ItemClick -= OnListItemClick;
                // With no sports in the update, the manager's sport list is shown instead.
                if (sports.sports == null)
                {
                    listView.Adapter = new LHQSportListAdapter(Activity, DataManager.Manager.LHQXSports.ToList());
                    listView.ItemClick += OnListItemClick;
                    return;
                }
                listView.Adapter = new LHQSportListAdapter(Activity, sports.sports);
                listView.ItemClick += OnListItemClick;
            }
        }
    }
}
