/*
 * Screen that downloads the open contests for the current slate, lists them and opens the entry
 * page for a tapped contest. OnViewCreated wires the views, both spinners and the search box,
 * while OnResume loads the contests on a background task and builds the adapter only afterwards.
 * Spinner and search events that arrive before then find mAdapter null and do nothing. Type and
 * sort spinner changes both go to spinnerItemSelected, which asks the adapter to filter and sort
 * again; search text goes through the adapter's Filter. A tap builds an entry link from the slate
 * id, the contest id and the current lineup's player ids, and hands it to the system as a view
 * intent.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.Tabs;
using Newtonsoft.Json;
using Plugin.StoreReview;
using JallaTra.Core.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

using AndroidX.RecyclerView.Widget;
using Android.Content;
using Android.Graphics;
using Android.Util;
using AndroidX.Navigation;
using SharedQB;

namespace JallaTra.Android
{
    public class LHQContestFragment : Fragment
    {
        private RecyclerView mRecyclerView;
        private RecyclerView.LayoutManager mLayoutManager;
        private LHQContestAdapter mAdapter;
        /// <summary>
        /// Mirrors the adapter's visible list after each spinner change, and the full list after a
        /// download.
        /// </summary>
        public List<LHQFDContest> contests;

        private AndroidX.AppCompat.Widget.SearchView mSearchView;
        private TextView slate_text;
        private Spinner typeSpinner;
        private Spinner sortSpinner;
        /// <summary>
        /// Filled by getFDContests; the adapter is built from it.
        /// </summary>
        public LHQ_FDContests my_contests;
        public ViewStub stub;
        private global::Android.Widget.ProgressBar progressBar;
        private TextView noContestText;
        private NavController navController;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.LHQContestFragment, container, false);
        }

        void spinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The sort index is passed as a number and the type as the spinner's label text; with
            // no adapter yet contests becomes null.
            contests = mAdapter?.updateSortAndPosition(sortSpinner.SelectedItemPosition, typeSpinner.SelectedItem.ToString());

            // Scrolls back to the first row so the new ordering is seen from its top.
            Activity.RunOnUiThread(() =>
            {
                mAdapter?.NotifyDataSetChanged();
                mRecyclerView?.ScrollToPosition(0);
            });

        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            mRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            mSearchView = view.FindViewById<AndroidX.AppCompat.Widget.SearchView>(Resource.Id.contest_search_view);
            stub = (ViewStub)view.FindViewById(Resource.Id.header_view);
            slate_text = view.FindViewById<TextView>(Resource.Id.slate_name_view);
            typeSpinner = view.FindViewById<Spinner>(Resource.Id.contest_type_spinner);
            sortSpinner = view.FindViewById<Spinner>(Resource.Id.contests_sort_spinner);
            progressBar = view.FindViewById<global::Android.Widget.ProgressBar>(Resource.Id.progress_bar);
            noContestText = view.FindViewById<TextView>(Resource.Id.no_contests_text);

            TextView setup_tv = (TextView)view.FindViewById(Resource.Id.setup_tv);
            // The null checks let layouts without these step labels skip the styling.
            setup_tv?.SetBackgroundDrawable(Activity.Resources.GetDrawable(Resource.Drawable.blue_fill_text));
            setup_tv?.SetTextColor(Color.Black);

            TextView build_tv = (TextView)view.FindViewById(Resource.Id.build_tv);
            build_tv?.SetBackgroundDrawable(Activity.Resources.GetDrawable(Resource.Drawable.blue_fill_text));
            build_tv?.SetTextColor(Color.Black);

            TextView enter_tv = (TextView)view.FindViewById(Resource.Id.enter_tv);
            enter_tv?.SetBackgroundDrawable(Activity.Resources.GetDrawable(Resource.Drawable.blue_fill_text));
            enter_tv?.SetTextColor(Activity.Resources.GetColor(Resource.Color.white));


            // The labels in this array are what updateSortAndPosition's switch maps to type codes.
            ArrayAdapter contestTypeAdapter = ArrayAdapter.CreateFromResource(this.Activity, Resource.Array.contest_type_array, Resource.Layout.PlayerPoolSpinner);
            contestTypeAdapter.SetDropDownViewResource(Resource.Layout.support_simple_spinner_dropdown_item);
            typeSpinner.Adapter = contestTypeAdapter;

            // The order of this array must match the sort enum values 0, 1 and 2 in the adapter.
            ArrayAdapter contestSortAdapter = ArrayAdapter.CreateFromResource(this.Activity, Resource.Array.contest_sort_array, Resource.Layout.PlayerPoolSpinner);
            contestSortAdapter.SetDropDownViewResource(Resource.Layout.support_simple_spinner_dropdown_item);
            sortSpinner.Adapter = contestSortAdapter;
            sortSpinner.ItemSelected += new System.EventHandler<AdapterView.ItemSelectedEventArgs>(spinnerItemSelected);
            typeSpinner.ItemSelected += new System.EventHandler<AdapterView.ItemSelectedEventArgs>(spinnerItemSelected);

            // Header reads site / sport hashtag / slate name; a site id not listed leaves the
            // header text unchanged.
            switch(DataManager.Manager.PreferredSite.Id)
            {
                case LHQSite.FD:
                    slate_text.Text = "FANDUEL / " + DataManager.Manager.PreferredSport.Hashtag + " / " + LHQManager.Manager.currentSlate.name.ToUpper();
                    break;
                case LHQSite.DK:
                    slate_text.Text = "DRAFTKINGS / " + DataManager.Manager.PreferredSport.Hashtag + " / " + LHQManager.Manager.currentSlate.name.ToUpper();
                    break;
                case LHQSite.FANTASYDRAFT:
                    slate_text.Text = "FANTASYDRAFT / " + DataManager.Manager.PreferredSport.Hashtag + " / " + LHQManager.Manager.currentSlate.name.ToUpper();
                    break;
            }

            mSearchView.QueryTextChange += MSearchView_QueryTextChange;


        }

        public async override void OnResume()
        {
            base.OnResume();

            // Looked up on each resume.
            navController = Navigation.FindNavController(this.Activity, Resource.Id.nav_host_fragment);

            progressBar.Visibility = ViewStates.Visible;
            noContestText.Visibility = ViewStates.Gone;

            // The request runs off the UI thread; Task.Run unwraps the async method, so this
            // awaits its bool result.
            bool getContestsSuccess = await Task.Run(() => getFDContests(LHQManager.Manager.currentSlate.importId));
            // If the fragment was detached during the download, touching its views or Activity
            // would fail, so the result is dropped.
            if (!IsAdded)
            {
                return;
            }

            progressBar.Visibility = ViewStates.Gone;
            if (getContestsSuccess)
            {
                // A new layout manager and adapter are built from my_contests on every successful
                // resume.
                mLayoutManager = new LinearLayoutManager(this.Activity);
                mRecyclerView.SetLayoutManager(mLayoutManager);

                mAdapter = new LHQContestAdapter(this.Activity, my_contests);
                mAdapter.ItemClick += OnItemClick;
                mRecyclerView.SetAdapter(mAdapter);

                mRecyclerView.AddItemDecoration(new DividerItemDecoration(this.Activity, DividerItemDecoration.Vertical));
            } else
            {
                // On failure only the empty-state text is shown.
                noContestText.Visibility = ViewStates.Visible;
            }

        }
        private void MSearchView_QueryTextChange(object sender, AndroidX.AppCompat.Widget.SearchView.QueryTextChangeEventArgs e)
        {
            // InvokeFilter filters in the background and publishes on the UI thread; before the
            // first load this does nothing.
            mAdapter?.Filter.InvokeFilter(e.NewText);
        }

        void EnterContest(int position)
        {
            // The position indexes the adapter's current filtered list, which is what ItemClick
            // reports.
            string url = "https://www.fanduel.com/games/" + LHQManager.Manager.currentSlate.importId + "/contests/" + mAdapter.contests[position].id + "/enter?btag=YOUR_AFFILIATE_TAG&players=";

            // Joins the lineup's player ids with commas and none after the last; slots with ids
            // 11, 22 and 33 give 11,22,33.
            for (int i = 0; i < LHQManager.Manager.current_slots.Count; i++)
            {
                var item = LHQManager.Manager.current_slots[i];
                url += item.proj.player.id;
                if (i < LHQManager.Manager.current_slots.Count - 1) url += ",";
            }
            // Logged before the external page opens.
            EventLogger.Logger.logEvent("lhqx_fanduel_contest_entered");
            var uri = global::Android.Net.Uri.Parse(url);
            var intent = new Intent(Intent.ActionView, uri);
            // The view intent lets the system choose the app that handles the link.
            Activity.StartActivity(intent);

        }

        void OnItemClick(object sender, int position)
        {
            EnterContest(position);

        }
        public async Task<bool> getFDContests(string slate_id)
        {
            // Asks only for open contests on the given slate id.
            string url = "https://api.fanduel.com/contests?fixture_list=" + slate_id + "&status=open";
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                try
                {
                    httpClient.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0");
                    // HTTP Basic auth: the key and an empty password joined by a colon, then
                    // base64-encoded.
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", "YOUR_API_KEY", ""))));
                    var response = await httpClient.GetStringAsync(url);
                    // my_contests is replaced only when the request and the parse both complete.
                    my_contests = JsonConvert.DeserializeObject<LHQ_FDContests>(response);
                    this.contests = my_contests?.contests;
                    return true;

                }
                catch (Exception e)
                {
                    // Any exception from the request or the parse ends here and returns false, so
                    // OnResume shows the empty-state text.
                    Console.WriteLine("exception = " + e.ToString());
                    return false;
                }
              

                
            }
        }
    }
}
