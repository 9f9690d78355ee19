/*
 * Shows the parlay bet slip: a list of the selected markets, a count, simulation and implied-value
 * summaries, and clear, export and share actions. The list and numbers come from the
 * activity-scoped ParlayViewModel. The fragment observes its betSlipData between OnResume and
 * OnPause, and each change redraws everything in OnChanged. Export and share both turn each
 * selected market into an indexed marketId/selectionId query pair, picking the selection id from
 * the odds metadata that matches the market's side. Export opens that link in a viewer. Share
 * sends a link and a screenshot of this screen through the system share action.
 */
using System;
using System.IO;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.BottomSheet;
using JallaTra.Core.Models;
using VelriDor.Android.DataLib;
using VelriDor.Android.Models;
using SharedParlayIQ;
using View = Android.Views.View;
using Xamarin.Essentials;

using PermissionChecker = AndroidX.Core.Content.PermissionChecker;
using FileProvider = AndroidX.Core.Content.FileProvider;
using Class = Java.Lang.Class;
using Fragment = AndroidX.Fragment.App.Fragment;
using VelriDor.Android.Extensions;

namespace VelriDor.Android
{
    public class ParlayBetSlipFragment : Fragment, IObserver, ParlayMarketsFragment.IParlayOddsSelected, View.IOnClickListener
    {
        private ParlayViewModel viewModel;
        private RecyclerView recyclerView;
        private ParlaySuggestionsAdapter adapter;
        private TextView simulationSummary;
        private TextView estimatedValue;
        private TextView propCount;
        private LinearLayout enterBetButton;
        private TextView clear;
        private TextView shareButton;
        private ConstraintLayout bottomSheet;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Scoped to the activity, so the selections made on other fragments in the same
            // activity show up here.
            viewModel = (ParlayViewModel)new ViewModelProvider(RequireActivity()).Get(Class.FromType(typeof(ParlayViewModel)));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_parlay_bet_slip, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler);

            simulationSummary = view.FindViewById<TextView>(Resource.Id.simulation_summary);
            estimatedValue = view.FindViewById<TextView>(Resource.Id.estimated_value);
            propCount = view.FindViewById<TextView>(Resource.Id.prop_count);

            enterBetButton = view.FindViewById<LinearLayout>(Resource.Id.enter_bet_button);
            shareButton = view.FindViewById<TextView>(Resource.Id.share);
            clear = view.FindViewById<TextView>(Resource.Id.clear);

            bottomSheet = view.FindViewById<ConstraintLayout>(Resource.Id.bottom_sheet);

            clear.SetOnClickListener(this);
            enterBetButton.SetOnClickListener(this);
            shareButton.SetOnClickListener(this);

            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));

            // This fragment passes itself as the adapter's callback target, so PropsSelected below
            // receives taps on list rows.
            adapter = new ParlaySuggestionsAdapter(Activity, this, null, true, true);
            recyclerView.SetAdapter(adapter);
            // Fills the list from the view model's current selection right away, so the slip is
            // not empty until the first LiveData change arrives.
            adapter.SetData(viewModel.selectedParlayMarkets, viewModel.selectedParlayMarkets, null);
        }

        public override void OnResume()
        {
            base.OnResume();
            viewModel.betSlipData.Observe(this, this);
            SetupCTAButtons();
        }

        private void SetupCTAButtons()
        {
            // Share is shown only when the selection list exists and has at least one entry; both
            // a null list and an empty list hide it.
            if (viewModel?.selectedParlayMarkets != null)
                if (viewModel?.selectedParlayMarkets?.Count > 0)
                    shareButton.Visibility = ViewStates.Visible;
                else shareButton.Visibility = ViewStates.Gone;
            else shareButton.Visibility = ViewStates.Gone;

            if (Preferences.Get(Models.Keys.IS_USER_IN_LEGAL_STATE, false))
                enterBetButton.Visibility = ViewStates.Gone;
            else
                enterBetButton.Visibility = ViewStates.Gone;
        }

        public override void OnPause()
        {
            base.OnPause();
            viewModel.betSlipData.RemoveObserver(this);
        }

        /// <summary>
        /// The posted value is ignored, and the whole slip is rebuilt from
        /// viewModel.selectedParlayMarkets.
        /// </summary>
        public void OnChanged(Java.Lang.Object p0)
        {
            adapter.SetData(viewModel.selectedParlayMarkets, viewModel.selectedParlayMarkets, null);
            propCount.Text = viewModel.selectedParlayMarkets.Count.ToString();
            // Called before betSlipPercent and betSlipImplied are read below, so the two summary
            // fields are set after the view model has handled the current selection.
            viewModel.setupBetslipText(null, null);
            simulationSummary.SetText(viewModel.betSlipPercent, TextView.BufferType.Spannable);
            estimatedValue.SetText(viewModel.betSlipImplied, TextView.BufferType.Spannable);
            SetupCTAButtons();
        }

        /// <summary>
        /// Fixed final query parameter, added after every market pair in the export link.
        /// </summary>
        private String shareBet = "shareBetId=10014_-443033149";

        private void exportBetslip()
        {
            // A null or empty selection list does nothing: no link is built and no activity is
            // started.
            if (viewModel.selectedParlayMarkets != null && viewModel.selectedParlayMarkets.Count > 0)
            {
                var url = "https://account.sportsbook.fanduel.com/sportsbook/addToBetslip?";
                for (int i = 0; i < viewModel.selectedParlayMarkets.Count; i++)
                {

                    var parlayOdd = viewModel.selectedParlayMarkets[i];
                    var selection = "";
                    // The side match is case-sensitive. A side other than the four exact lowercase
                    // values leaves selection empty, which gives an empty selectionId for that
                    // index.
                    if (parlayOdd.side.Equals("over"))
                    {
                        selection = parlayOdd.odds.meta.over;
                    }
                    else if (parlayOdd.side.Equals("under"))
                    {
                        selection = parlayOdd.odds.meta.under;
                    }
                    else if (parlayOdd.side.Equals("away"))
                    {
                        selection = parlayOdd.odds.meta.away;
                    }
                    else if (parlayOdd.side.Equals("home"))
                    {
                        selection = parlayOdd.odds.meta.home;
                    }

                    // Example: with two markets, the first with side "over", the URL grows to
                    // "...?marketId[0]=42.<xid>&selectionId[0]=<over id>&marketId[1]=...&". Every
                    // pair ends with '&', so shareBet can be appended straight after the last one.
                    var marketSelection = "marketId[" + i + "]=42." + parlayOdd.odds.meta.xid + "&selectionId[" + i + "]=" + selection + "&";

                    url = url + marketSelection;
                }

                url = url + shareBet;

                var launchIntent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
                // NewTask is added so the viewer starts as its own task rather than inside this
                // app's task.
                launchIntent.AddFlags(ActivityFlags.NewTask);
                StartActivity(launchIntent);
            }
        }

        private void ShareBetSlip()
        {
            var shareURL = "https://www.velridor.com/nfl/parlay?quickslip=true&";

            // A null result means the slip is empty, which sends control to the toast branch
            // below.
            var markets = getFanduelMarkets();

            if (markets != null)
            {

                var isbbId = "shareBetId=10019_-443033149";

                // The markets string already ends in '&', so the share id joins on as the last
                // parameter.
                shareURL = shareURL + markets + isbbId;

                global::Android.Util.Log.Debug(Class.SimpleName, "Betslip share URL: " + shareURL);

                // The screenshot is taken from the fragment's root View, so it shows the slip as
                // it is laid out at the moment share is tapped.
                var screenshot = TakeScreenshot(View);
                global::Android.Net.Uri uri = GetScreenShotUri(screenshot);

                var text = "I built this parlay with #ParlayIQ and bet it on #FanDuel. Check it out! " + shareURL;

                Intent sendIntent = new Intent();
                sendIntent.SetAction(Intent.ActionSend);
                // The image and text extras are only attached when the application context reports
                // a package name. Otherwise the intent is sent with the action alone.
                if (Context?.ApplicationContext?.PackageName != null)
                {
                    sendIntent.SetDataAndType(uri, "image/jpeg");
                    sendIntent.PutExtra(Intent.ExtraStream, uri);
                    sendIntent.PutExtra(Intent.ExtraText, text);
                }
                StartActivity(sendIntent);
            }
            else
            {
                Toast.MakeText(Activity, "You must add at least 1 bet to your betslip before sharing", ToastLength.Short)?.Show();
            }
        }

        /// <summary>
        /// Saves the bitmap as images/image.png under the app cache and returns a FileProvider
        /// content URI, so the receiving app can read it without direct file access.
        /// FileMode.Create truncates any earlier file, so each share replaces the last image. The
        /// authority is the package name plus ".provider", which has to match the provider declared
        /// for the app.
        /// </summary>
        private global::Android.Net.Uri GetScreenShotUri(Bitmap screenshot)
        {
            try
            {
                var cachePath = new Java.IO.File(Context.CacheDir, "images");
                cachePath.Mkdirs();
                using (var stream = new FileStream(cachePath + "/image.png", FileMode.Create))
                {
                    // PNG compression is lossless, so the quality value of 100 has no effect on
                    // the result.
                    screenshot.Compress(Bitmap.CompressFormat.Png, 100, stream);
                }
            }
            catch (Java.IO.IOException e)
            {
                e.PrintStackTrace();
            }

            var imagePath = new Java.IO.File(new Java.IO.File(Context.CacheDir, "images"), "image.png");
            return FileProvider.GetUriForFile(Context, Activity.PackageName + ".provider", imagePath);
        }


        /// <summary>
        /// Draws the view into a new ARGB_8888 bitmap of the same size, at 4 bytes per pixel, so a
        /// 1080x1920 view needs about 8.3 MB. The view must already be laid out, because Android
        /// rejects a bitmap width or height of zero.
        /// </summary>
        private Bitmap TakeScreenshot(View view)
        {
            var image = Bitmap.CreateBitmap(view.Width, view.Height, Bitmap.Config.Argb8888);
            var c = new Canvas(image);
            view.Draw(c);
            return image;
        }

        static readonly string[] storagePermissions = {
            Manifest.Permission.WriteExternalStorage,
            Manifest.Permission.ReadExternalStorage
        };

        /// <summary>
        /// Builds the same indexed marketId/selectionId pairs as exportBetslip, without the base
        /// URL or the trailing id. It returns null when there is no selection.
        /// </summary>
        private String getFanduelMarkets()
        {
            // Starting from null works because C# string concatenation treats null as empty, so
            // the first pass yields just the first pair.
            String markets = null;
            if (viewModel.selectedParlayMarkets != null && viewModel.selectedParlayMarkets.Count > 0)
            {
                for (int i = 0; i < viewModel.selectedParlayMarkets.Count; i++)
                {
                    var parlayOdd = viewModel.selectedParlayMarkets[i];
                    var selection = "";
                    if (parlayOdd.side.Equals("over"))
                    {
                        selection = parlayOdd.odds.meta.over;
                    }
                    else if (parlayOdd.side.Equals("under"))
                    {
                        selection = parlayOdd.odds.meta.under;
                    }
                    else if (parlayOdd.side.Equals("away"))
                    {
                        selection = parlayOdd.odds.meta.away;
                    }
                    else if (parlayOdd.side.Equals("home"))
                    {
                        selection = parlayOdd.odds.meta.home;
                    }
                    var marketSelection = "marketId[" + i + "]=42." + parlayOdd.odds.meta.xid + "&selectionId[" + i + "]=" + selection + "&";

                    markets = markets + marketSelection;
                }

                return markets;
            }
            return null;
        }

        /// <summary>
        /// Callback from the list adapter; the tapped market is passed to the view model, which
        /// then updates betSlipData.
        /// </summary>
        public void PropsSelected(ZENVOVIOParlayMarket zenvovioParlayMarket)
        {
            viewModel.PropSelected(zenvovioParlayMarket);
        }

        public void RemovePropToParlayBet()
        {

        }

        /// <summary>
        /// Clicks are routed by the view's Tag text, not its id. A view with no tag or an unlisted
        /// tag falls through, and nothing happens.
        /// </summary>
        public void OnClick(View v)
        {
            switch (v?.Tag?.ToString())
            {
                case "clear":
                    viewModel.ClearBets();
                    break;
                case "export":
                    EventLogger.Logger.logEvent("ExportClicked");
                    exportBetslip();
                    break;
                case "share":
                    // The event name carries the preferred sport's hashtag, so share events are
                    // logged per sport.
                    EventLogger.Logger.logEvent("ShareBetClick/" + DataManager.Manager.PreferredSport.Hashtag);
                    ShareBetSlip();
                    break;
            }
        }

        private class BetSlipSheetCallBack : BottomSheetBehavior.BottomSheetCallback
        {
            private Activity activity;

            public BetSlipSheetCallBack(Activity activity)
            {
                this.activity = activity;
            }

            public override void OnSlide(View bottomSheet, float slideOffset)
            {

            }

            public override void OnStateChanged(View view, int state)
            {

            }
        }
    }
}
