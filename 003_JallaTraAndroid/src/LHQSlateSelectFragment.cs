/*
 * Lets the user pick a slate for the preferred site and sport, lists that slate's games, and
 * starts the lineup builder. The view model's isLoading live data drives the screen: while it is
 * true the shared progress bar shows, and when it turns false OnChanged runs HandleGamesUI, which
 * shows an alert, hides the build button, or fills the games grid. OnResume attaches the click
 * handlers and the observer, and OnPause removes them, so the two must stay paired. The build
 * click reads the slate data in the background, opens the socket when online, then moves to the
 * filter screen or the player pool on the UI thread.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using Google.Android.Material.BottomSheet;
using Microsoft.Maui.Storage;
using JallaTra.Core.Models;
using JallaTra.Core.Socket;
using JallaTra.Networking.Manager;
using SharedQB;
using static AndroidX.Lifecycle.Observer;
using Utils = SharedQB.Utils;

using Task = System.Threading.Tasks.Task;
using TaskCanceledException = System.Threading.Tasks.TaskCanceledException;

namespace JallaTra.Android
{
    public class LHQSlateSelectFragment : AndroidX.Fragment.App.Fragment, IObserver
    {
        private ProgressBar progressBar;
        private Button buildLineup;
        private TextView slateLabel;
        private TextView siteLabel;
        private ImageView siteIcon;
        private LinearLayout slateLayout;
        private GridView gridView;
        private LHQBuilderViewModel viewModel;
        private NavController navController;
        /// <summary>
        /// Starts true, so the first build click on each instance of this fragment asks for a store
        /// review; after that a prompt needs ShouldPromptReview.
        /// </summary>
        private bool requestReview = true;
        private SettingsManager _settingsManager = new SettingsManager();
        private bool isTestMode;
        /// <summary>
        /// Handlers are kept in fields so OnPause can unsubscribe the same delegates that OnResume
        /// added.
        /// </summary>
        private EventHandler slateLayoutClickHandler, buildLineupClickHandler;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Clears the manager's game and team lists when the fragment is created, so nothing
            // from an earlier slate carries over.
            LHQManager.Manager.gameList.Clear();
            LHQManager.Manager.teamList.Clear();
            viewModel = new ViewModelProvider(this).Get(Java.Lang.Class.FromType(typeof(LHQBuilderViewModel))) as LHQBuilderViewModel;
            // Runs once per fragment instance, before any view exists; the grid and labels are
            // filled later, from OnChanged.
            viewModel?.InitializeSlateData();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.LHQSlateSelectFragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            gridView = view.FindViewById<GridView>(Resource.Id.gridview);
            buildLineup = view.FindViewById<Button>(Resource.Id.getStarted);
            slateLabel = view.FindViewById<TextView>(Resource.Id.current_slate_name);
            siteLabel = view.FindViewById<TextView>(Resource.Id.site_sport_name);
            siteIcon = view.FindViewById<ImageView>(Resource.Id.site_icon);
            slateLayout = view.FindViewById<LinearLayout>(Resource.Id.site_layout);
            // The progress bar belongs to the hosting activity's layout, not this fragment's, so
            // it can be null if the activity lacks it; HandleLoadingIndicator checks for that.
            progressBar = Activity.FindViewById<ProgressBar>(Resource.Id.progress_bar);
        }

        private void SetupSiteAndSportLabel()
        {
            var site = DataManager.Manager.PreferredSite;

            // Each known site id sets its own label text and icon; any other id leaves both as the
            // layout defines them. One site pairs with the sport's Hashtag instead of its Name.
            switch (site.Id)
            {
                case 2:
                    siteLabel.Text = "FANDUEL" + " / " + DataManager.Manager.PreferredSport.Name;
                    siteIcon.SetImageResource(Resource.Drawable.fd);
                    break;
                case 20:
                    siteLabel.Text = "DRAFTKINGS" + " / " + DataManager.Manager.PreferredSport.Name;
                    siteIcon.SetImageResource(Resource.Drawable.dk);
                    break;
                case 43:
                    siteLabel.Text = "FANTASYDRAFT" + " / " + DataManager.Manager.PreferredSport.Name;
                    siteIcon.SetImageResource(Resource.Drawable.fdft);
                    break;
                case 50:
                    siteLabel.Text = "YAHOO" + " / " + DataManager.Manager.PreferredSport.Name;
                    siteIcon.SetImageResource(Resource.Drawable.yahoo_white);
                    break;
                case 71:
                    siteLabel.Text = "SUPERDRAFT" + " / " + DataManager.Manager.PreferredSport.Hashtag;
                    siteIcon.SetImageResource(Resource.Drawable.superdraft);
                    break;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(Activity, "LHQSlateSelectPage");
            navController = Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment);

            // Closes the socket off the UI thread each time the screen resumes; it is opened again
            // only by the build click, and only when the network is online.
            Task.Run(() =>
            {
                LHQManager.Manager.closeSocket();
            });

            // The fragment is both lifecycle owner and observer; OnPause removes it so updates
            // stop while the screen is paused.
            viewModel.isLoading.Observe(this, this);

            gridView.Adapter = new LHQGamesGridAdapter(Activity, viewModel.games);
            SetupSiteAndSportLabel();

            // Subscribed on every resume, so the matching unsubscribe in OnPause keeps one click
            // from opening several dialogs.
            slateLayout.Click += slateLayoutClickHandler = (sender, args) =>
            {
                ShowSlateSelectDialog();
                EventLogger.Logger.logEvent("lhqx_slate_page_slate_select_clicked");
            };

            bool isMultiLineup = Preferences.Get(Constants.IS_MULTI_KEY, false);
            buildLineup.Text = isMultiLineup ? "BUILD LINEUPS" : "BUILD LINEUP";
            // Also sets the static isMultiBuilder flag that the sport select screen passes to its
            // access check.
            LHQManager.isMultiBuilder = isMultiLineup;

            // With no games in the adapter the build button starts hidden; SetupGamesList shows it
            // again once a slate loads.
            if (gridView.Adapter.Count <= 0)
            {
                buildLineup.Visibility = ViewStates.Gone;
            }

            buildLineup.Click += buildLineupClickHandler = async (sender, e) =>
            {
                // Prompts on the first click, or later once more than 5 unique days have been
                // counted and the store review plugin is supported. A cancelled review request is
                // only logged, and the day count is reset to 0 either way.
                if (requestReview || ShouldPromptReview())
                {
                    try
                    {
                        await Plugin.StoreReview.CrossStoreReview.Current.RequestReview(false);
                    }
                    catch (TaskCanceledException ex)
                    {
                        Console.WriteLine(ex);
                    }
                    EventLogger.Logger.logEvent("review_requested");
                    _settingsManager.Write(SettingsManager.UNIQUE_DAY_COUNT, 0);
                    requestReview = false;
                }

                EventLogger.Logger.logEvent("lhqx_slate_page_build_lineups_clicked");
                // The continuation runs on a pool thread after the slate data is read, so zero
                // projections are removed and the socket is set up before navigation; navigation
                // itself must go back to the UI thread.
                LHQManager.Manager.readSlateData().ContinueWith(task =>
                {
                    LHQManager.Manager.RemoveZeroProjections();
                    if (Utils.IsNetworkOnline(Activity))
                    {
                        LHQManager.Manager.setupSocket(LHQManager.Manager.rg_grid);
                    }

                    Activity.RunOnUiThread(() =>
                    {
                        // If any filter list is non-empty, the return leaves the lambda after the
                        // filter screen opens, so exactly one navigation happens; with all lists
                        // empty the player pool opens.
                        foreach (var list in LHQManager.Manager.filterLists)
                        {
                            if (list.Count > 0)
                            {
                                navController.Navigate(Resource.Id.lhqFilterFragment);
                                return;
                            }
                        }
                        navController.Navigate(Resource.Id.lhqPlayerPoolParentFragment);
                    });
                });
            };
        }

        public override void OnPause()
        {
            base.OnPause();
            viewModel.isLoading.RemoveObserver(this);
            slateLayout.Click -= slateLayoutClickHandler;
            buildLineup.Click -= buildLineupClickHandler;
        }

        private void SetupGamesList()
        {
            // The games list is cleared first, so a slate without games, or golf, leaves an empty
            // grid while the build button is still shown.
            viewModel.games.Clear();
            if (viewModel?.slate?.games != null && !DataManager.Manager.PreferredSport.Hashtag.ToLower()
                    .Equals("golf"))
            {
                foreach (var game in viewModel.slate.games)
                {
                    // Games missing either team hashtag are skipped.
                    if (game.teamAwayHashtag != null && game.teamHomeHashtag != null)
                    {
                        // For this sport id each hashtag ends with the schedule id, which is cut
                        // off: a hashtag "ABC123" with scheduleId "123" gives "ABC", and the row
                        // reads "ABC Vs. XYZ" instead of "away @ home".
                        if (DataManager.Manager.PreferredSport.Id == 10)
                        {
                            var awayTeam = game.teamAwayHashtag.Remove(game.teamAwayHashtag.Length -
                                                                       game.scheduleId.Length);
                            var homeTeam = game.teamHomeHashtag.Remove(game.teamHomeHashtag.Length -
                                                                       game.scheduleId.Length);
                            viewModel.games.Add(awayTeam + " Vs. " + homeTeam);
                        }
                        else
                        {
                            viewModel.games.Add(game.teamAwayHashtag + " @ " + game.teamHomeHashtag);
                        }
                    }
                }

                gridView.InvalidateViews();
            }

            // A new adapter is set over the same games list, so the grid shows the updated rows.
            gridView.Adapter = new LHQGamesGridAdapter(Activity, viewModel.games);
            buildLineup.Enabled = true;
            buildLineup.Visibility = ViewStates.Visible;
            gridView.Visibility = ViewStates.Visible;
        }

        private void makeAlert()
        {
            // This default message is kept for any sport id not listed below.
            string message = "This sport/site is currently unavailable. Please try again later.";
            switch (DataManager.Manager.PreferredSport.Id)
            {
                case 1:
                    message =
                        "Content for this sport/site is currently unavailable. During the NFL season, check back by Tuesday 9 PM ET each week for our recommended daily fantasy football picks.";
                    break;
                case 2:
                    message =
                        "Content for this sport/site is currently unavailable. During the MLB season, check back by 11 AM ET each day for our recommended daily fantasy baseball picks.";
                    break;
                case 3:
                    message =
                        "Content for this sport/site is currently unavailable. During the NBA season, check back by 2 PM ET each day for our recommended daily fantasy basketball picks.";
                    break;
                case 4:
                    message =
                        "Content for this sport/site is currently unavailable. During the NHL season, check back by 2 PM ET each day for our recommended daily fantasy hockey picks.";
                    break;
                case 5:
                    message = "Content for this sport/site is currently unavailable.\nPlease try again later.";
                    break;
                case 6:
                    message =
                        "Content for this sport/site is currently unavailable. During the PGA season, check back by Tuesday 9 PM ET each week for our recommended daily fantasy golf picks.";
                    break;
                case 111:
                    message =
                        "Content for this sport/site is currently unavailable. During the LOL season, check back 5 hours before the slate locks each day for our recommended daily fantasy League of Legends picks.";
                    break;
                case 112:
                    message =
                        "Content for this sport/site is currently unavailable. During the CS:GO season, check back 5 hours before the slate locks each day for our recommended daily fantasy CS:GO picks.";
                    break;
                case 113:
                    message =
                        "Content for this sport/site is currently unavailable. During the RL season, check back 5 hours before the slate locks each day for our recommended daily fantasy RL picks.";
                    break;
            }
            // The dialog is declared before the builder so the Ok delegate can capture it; it is
            // assigned by Show before any button can be pressed.
            global::Android.App.AlertDialog alert = null;
            var builder = new global::Android.App.AlertDialog.Builder(Activity);
            builder.SetTitle("Check Back Later");
            builder.SetMessage(message);
            builder.SetNeutralButton("Ok",
                delegate(object senderAlert, DialogClickEventArgs args)
                {
                    alert.Dismiss();
                });
            alert = builder.Show();
        }
        
        private void ShowSlateSelectDialog()
        {
            BottomSheetDialog dialog = new BottomSheetDialog(Activity);
            dialog.SetContentView(Resource.Layout.SlateSelectDialog);
            LinearLayout parent = dialog.FindViewById<LinearLayout>(Resource.Id.slates);

            // One centered, padded text row is added for each slate in the view model's list.
            foreach (var slate in viewModel.slateList)
            {
                LinearLayout.LayoutParams childParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                TextView child = new TextView(Activity) { Gravity = GravityFlags.Center };
                child.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.lhq_light_blue));
                child.Text = slate.name;
                child.SetPadding(0, 50, 0, 50);
                // Each row's handler captures its own slate, because a C# foreach variable is new
                // on every pass.
                child.Click += (sender, args) =>
                {
                    buildLineup.Visibility = ViewStates.Gone;
                    gridView.Visibility = ViewStates.Gone;

                    // The grid and build button are hidden at once; the slate setup then runs on a
                    // pool thread after a 50 ms delay, so this handler returns and the dialog
                    // closes right away. The setup's results come back through isLoading.
                    Task.Delay(50).ContinueWith(task =>
                    {
                        Task.Run(() =>
                        {
                            viewModel.FinishThisSlateSetup(slate);
                        });
                    });
                    dialog.Dismiss();
                };

                // If the dialog layout has no slates container the rows are not added, and the
                // dialog shows empty.
                parent?.AddView(child);
                child.LayoutParameters = childParams;
            }
            dialog.Show();
        }

        /// <summary>
        /// Does nothing when the activity has no progress bar; otherwise it shows or hides it on
        /// the UI thread.
        /// </summary>
        private void HandleLoadingIndicator(bool isLoading)
        {
            if (progressBar == null) return;
            if (isLoading)
            {
                Activity?.RunOnUiThread(() =>
                {
                    progressBar.Visibility = ViewStates.Visible;
                });
            }
            else
            {
                Activity?.RunOnUiThread(() =>
                {
                    progressBar.Visibility = ViewStates.Gone;
                });
            }
        }

        private void HandleGamesUI()
        {
            // An error only shows the alert; the slate label and grid stay as they were.
            if (viewModel.showError)
            {
                makeAlert();
                return;
            }

            if (viewModel.slate?.name != null)
            {
                slateLabel.Text = viewModel.slate.name.ToUpper();
            }

            // Hides the build button when there are no slates and no optimal lineups. If slateList
            // is null, null == 0 is false, so the games list is still set up.
            if (viewModel.slateList?.Count == 0 && LHQManager.Manager.optimalList.Count == 0)
            {
                buildLineup.Visibility = ViewStates.Gone;
                buildLineup.Enabled = false;
                if (viewModel.showError)
                {
                    makeAlert();
                }

                return;
            }
            else
            {
                SetupGamesList();
            }
        }

        private bool ShouldPromptReview()
        {
            // Needs a stored count of 6 or more and a supported store review plugin; a missing
            // count reads as 0.
            return _settingsManager.Read(SettingsManager.UNIQUE_DAY_COUNT, 0) > 5 && Plugin.StoreReview.CrossStoreReview.IsSupported;
        }

        /// <summary>
        /// Handles isLoading updates only; any other value is ignored. The games UI is refreshed
        /// only when loading turns false.
        /// </summary>
        public void OnChanged(Java.Lang.Object p0)
        {
            if (p0 is Java.Lang.Boolean isLoading)
            {
                Activity.RunOnUiThread(() =>
                {
                    HandleLoadingIndicator((bool)isLoading);
                    if (isLoading.Equals(Java.Lang.Boolean.False))
                    {
                        HandleGamesUI();
                    }
                });
            }
        }
    }
}
