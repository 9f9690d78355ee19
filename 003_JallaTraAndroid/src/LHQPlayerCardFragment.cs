/*
 * Shows one player's projection in a bottom sheet. The sheet holds the headshot, team and
 * opponent, position, salary, projected points, expert filter dots, an add/remove button and a
 * two-tab pager. Views are looked up once in OnViewCreated and filled in on every OnResume.
 * OnResume builds a fresh pager adapter and tab mediator, and OnPause detaches and clears them
 * again. The add/remove button and the dots read and change the shared LHQManager state, and
 * add/remove also updates an activity-scoped view model.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Java.Util;
using Google.Android.Material.BottomSheet;
using AndroidX.ViewPager2.Widget;
using Google.Android.Material.Tabs;
using Bumptech.Glide;
using Android.Views;
using AndroidX.Lifecycle;
using Android.Widget;
using JallaTra.Core.Models;
using SharedQB;
using Android.Runtime;

namespace JallaTra.Android
{
    /// <summary>
    /// The fragment is also the tab configuration strategy for its own TabLayoutMediator, so
    /// OnConfigureTab supplies the tab titles.
    /// </summary>
    public class LHQPlayerCardFragment : BottomSheetDialogFragment, TabLayoutMediator.ITabConfigurationStrategy
    {
        /// <summary>
        /// Set only by the projection constructor and not saved in a Bundle, so a recreated
        /// instance starts with this null.
        /// </summary>
        private IProjection mProjection;
        private GestureDetector mGestureDetector;
        private ViewPager2 mViewPager;

        private TabLayoutMediator tabLayoutMediator;
        private TabLayout mTabLayout;
        private List<Gamelog> mGameLogs;
        private ImageView addRemoveButton;
        /// <summary>
        /// Holds the click handler currently attached to addRemoveButton so that
        /// UpdateAddRemoveButton can unsubscribe it before attaching a new one.
        /// </summary>
        private EventHandler addRemoveClickHandler;
        private TextView playerName;
        private TextView teamName;
        private TextView position;
        private TextView opponent;
        private TextView salary;
        private TextView projectedPoints;
        private ImageView headShot;
        private LinearLayout expertContainer;
        private TextView vsLabel;
        private LHQExpertFiltersViewModel viewModel;

        /// <summary>
        /// Parameterless constructor that the framework uses when it rebuilds the fragment;
        /// mProjection stays unset.
        /// </summary>
        public LHQPlayerCardFragment()
        {
        }

        public LHQPlayerCardFragment(IProjection projection)
        {
            mProjection = projection;
        }

        public static LHQPlayerCardFragment NewInstance(IProjection projection)
        {
            return new LHQPlayerCardFragment(projection);
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The provider is keyed on the host activity, so this view model instance is shared
            // with other fragments of the same activity.
            viewModel = new ViewModelProvider(RequireActivity()).Get(Java.Lang.Class.FromType(typeof(LHQExpertFiltersViewModel))) as LHQExpertFiltersViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.LHQPlayerCardFragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            addRemoveButton = view.FindViewById<ImageView>(Resource.Id.add_btn);
            playerName = view.FindViewById<TextView>(Resource.Id.player_name);
            teamName = view.FindViewById<TextView>(Resource.Id.team_name);
            position = view.FindViewById<TextView>(Resource.Id.position);
            opponent = view.FindViewById<TextView>(Resource.Id.opponent);
            salary = view.FindViewById<TextView>(Resource.Id.salary);
            projectedPoints = view.FindViewById<TextView>(Resource.Id.projected_points);
            headShot = view.FindViewById<ImageView>(Resource.Id.headshot);
            expertContainer = view.FindViewById<LinearLayout>(Resource.Id.filter_container);
            vsLabel = view.FindViewById<TextView>(Resource.Id.vs_label);
            mViewPager = view.FindViewById<ViewPager2>(Resource.Id.viewpager);
            mTabLayout = view.FindViewById<TabLayout>(Resource.Id.sliding_tabs);
        }

        public override async void OnResume()
        {
            base.OnResume();

            // Guards against running the population code when the fragment is no longer attached
            // to an activity.
            if (!IsAdded)
            {
                return;
            }

            if (mProjection == null)
            {
                Dismiss(); // recreated by the system without its player: nothing to show
                return;
            }

            UpdateAddRemoveButton();

            // The headshot URL is built from the player's xml_id and the preferred sport's hashtag
            // in lower case.
            String imageUrl = ImageUtils.createHeadshotUrlString(mProjection.player.xml_id, DataManager.Manager.PreferredSport.Hashtag.ToLower());
            if (headShot != null)
            {
                // Glide shows the placeholder drawable until the image loads and crops the result
                // to a circle.
                Glide.With(headShot.Context).Load(imageUrl).Placeholder(Resource.Drawable.player_portrait_circle).CircleCrop().Into(headShot);
            }

            if (playerName != null)
            {
                playerName.Text = ProjectionUtils.GetNameFromProjection(mProjection);
            }

            if (teamName != null)
            {
                teamName.Text = mProjection.getTeamHashTag();
                // When the preferred sport id is 10, the position label is hidden; for every other
                // sport it is shown with the site-specific position string.
                if (DataManager.Manager.PreferredSport.Id == 10)
                {
                    if (position != null)
                    {
                        position.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    if (position != null)
                    {
                        position.Visibility = ViewStates.Visible;
                        position.Text = mProjection.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id);
                    }
                }

                ProjectionTeam projTeamHome = mProjection.schedule.team_home;
                long currentTeamId = Convert.ToInt64(mProjection.player.team_id);
                teamName.Text = mProjection.getTeamHashTag();
                if (opponent != null)
                {
                    opponent.Text = mProjection.getOpponentHashTag();
                }
                if (vsLabel != null)
                {
                    // The label depends on whether the player's team is the home team. Example:
                    // team_id "12" converts to 12; if team_home.id is 12 the label is "vs ", and
                    // otherwise it is "@ ".
                    vsLabel.Text = currentTeamId == projTeamHome.id ? "vs " : "@ ";
                }
            }

            if (DataManager.Manager.PreferredSport.Id == 5 || DataManager.Manager.PreferredSport.Id == 6)
            {
                if (position != null)
                {
                    position.Text = mProjection.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id);
                }
            }
            else
            {
                if (position != null)
                {
                    position.Text = mProjection.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id);
                }
            }

            if(salary != null)
            {
                // The salary string depends on both the preferred site and the import id of the
                // manager's current slate.
                salary.Text = mProjection.schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id, LHQManager.Manager.currentSlate.importId);

            }

            if(projectedPoints != null)
            {
                // The "0.00" format rounds to two decimals, so 23.456 is shown as "23.46".
                projectedPoints.Text = mProjection.fpts.ToString("0.00");
            }

            //get analysis
            List<LHQBlurb> blurbs = new List<LHQBlurb>();
            if(LHQManager.Manager?.expertFilters?.blurbs != null)
            {
                // TryGetValue sets blurbs to null when the player id has no entry, and the null
                // check below sends that case to the player-note path.
                LHQManager.Manager.expertFilters.blurbs.TryGetValue(mProjection.player.id, out blurbs);
            }
            var analysisText = "";
            if (blurbs != null && blurbs.Count > 0)
            {

                foreach (var blurb in blurbs)
                {

                    // Each blurb adds its analysis, a blank line, "~" plus the author name, and
                    // two blank lines. So two blurbs produce two such blocks one after another.
                    analysisText = analysisText + blurb.analysis + "\n\n";
                    analysisText = analysisText + "~" + blurb.author_name + "\n\n\n";

                }

                if(DataManager.Manager.PreferredSport.Id == Sport.MLB)
                {
                    // For MLB, the weather description is appended after all the blurbs, signed
                    // "~RG Weather".
                    if(mProjection.weather?.description != null)
                    {
                        analysisText = analysisText + mProjection.weather.description + "\n~RG Weather";
                    }
                }

            }
            else
            {
                // Without blurbs, the player's notes are fetched asynchronously. Meanwhile the
                // pager below is first built with empty news text, and the continuation later
                // replaces its adapter.
                String key = "players/" + mProjection.player.id + "/updates";
                DataManager.Manager.getPlayerNote(key).ContinueWith((task) =>
                {
                    PlayerNote note = task.Result;
                    // A null result becomes an empty PlayerNote, so the results count below is
                    // what decides whether anything is shown.
                    if(note == null) { note = new PlayerNote(); }

                    if (note.data.results.Count > 0)
                    {
                        // The continuation runs off the UI thread, so view changes are posted to
                        // the activity's UI thread; if the activity is gone, nothing is posted.
                        Activity?.RunOnUiThread(() =>
                        {
                            // Only the first result is used; the text and the date below replace
                            // the empty analysis text.
                            analysisText = note.data.results[0].analysis;
                            DateTime date = DateTime.Parse(note.data.results[0].date);
                            // The parsed date is marked as UTC and then converted to the device's
                            // local time before being formatted as "yyyy-MM-dd h:mm tt".
                            date = DateTime.SpecifyKind(date, DateTimeKind.Utc);
                            date = date.ToLocalTime();
                            analysisText = analysisText + "\n\n" + date.ToString("yyyy-MM-dd h:mm tt");

                            if (DataManager.Manager.PreferredSport.Id == Sport.MLB)
                            {
                                if (mProjection.weather?.description != null)
                                {
                                    // In this path, the MLB weather description is placed before
                                    // the note rather than after it.
                                    analysisText = mProjection.weather.description + "\n~RG Weather\n\n" + analysisText;
                                }
                            }
                            mViewPager.Adapter = new LHQPlayerCardPagerAdapter(Activity, analysisText, mProjection);

                        });
                    }
                });
            }

            LHQPlayerCardPagerAdapter pagerAdapter = new LHQPlayerCardPagerAdapter(Activity, analysisText, mProjection);
            mViewPager.Adapter = pagerAdapter;

            // The mediator is created only after the adapter is set, because attaching requires an
            // adapter. The two true flags turn on auto-refresh and smooth scrolling.
            tabLayoutMediator = new TabLayoutMediator(mTabLayout, mViewPager, true, true, this);
            tabLayoutMediator.Attach();

            // The dots are rebuilt on every resume, and the container's old children are cleared
            // first.
            SetUpExpertDots(expertContainer, mProjection);

            EventLogger.Logger.setCurrentScreen(Activity, "LHQPlayerCardPage");
        }

        public override void OnPause()
        {
            base.OnPause();

            // Detaching and dropping the adapter here pairs with OnResume, which creates a new
            // adapter and mediator each time.
            tabLayoutMediator.Detach();
            mViewPager.Adapter = null;
        }

        private void UpdateAddRemoveButton()
        {
            if (addRemoveClickHandler != null)
            {
                // The old handler is removed first. Without this, each call to this method,
                // including the calls from inside the handlers, would stack another handler, and
                // one tap would add or remove the player several times.
                addRemoveButton.Click -= addRemoveClickHandler;
                addRemoveClickHandler = null;
            }

            // The button is hidden only when the manager has no slot for the player and the player
            // is not already locked in.
            if (!LHQManager.Manager.checkForSlotForPlayer(mProjection) && !LHQManager.Manager.lockedPlayers.Contains(mProjection))
            {
                addRemoveButton.Visibility = ViewStates.Gone;
                return;
            }

            addRemoveButton.Visibility = ViewStates.Visible;

            if (LHQManager.Manager.lockedPlayers.Contains(mProjection))
            {
                addRemoveButton.SetBackgroundResource(Resource.Drawable.remove);
                // Removing the player updates both the manager and the view model, then calls this
                // method again so the button switches to the add state.
                addRemoveClickHandler = (object sender, EventArgs args) =>
                {
                    LHQManager.Manager.removePlayer(mProjection);
                    viewModel.RemoveLikedPlayer(mProjection);
                    UpdateAddRemoveButton();
                };
            }
            else
            {
                addRemoveButton.SetBackgroundResource(Resource.Drawable.add);
                addRemoveClickHandler = (object sender, EventArgs args) =>
                {
                    // Adding the player updates the manager and the view model, then refreshes the
                    // button, which now shows the remove state.
                    LHQManager.Manager.addPlayer(mProjection);
                    viewModel.AddPlayer(mProjection);
                    UpdateAddRemoveButton();
                };
            }
            addRemoveButton.Click += addRemoveClickHandler;
        }


        /// <summary>
        /// Builds one dot and label pair for each expert, then keeps and colours only the pairs for
        /// filters that contain the projection.
        /// </summary>
        private void SetUpExpertDots(LinearLayout view, IProjection proj)
        {
            // The method returns before the container is cleared, so when there are no experts any
            // dots from an earlier call stay in place.
            if(LHQManager.Manager.expertFilters == null || LHQManager.Manager.expertFilters?.experts == null)
            {
                return;
            }

            if (view != null && view.ChildCount > 0)
            {
                view.RemoveViews(0, view.ChildCount);
            }

            if (view == null) { return; }

            view.SetGravity(GravityFlags.CenterVertical);

            List<View> dots = new List<View>();
            List<TextView> labels = new List<TextView>();
            // The pairs are added in the order of the experts list. An expert's index in that list
            // is the filter index passed to isProjectionInFilter below.
            foreach (Expert expert in LHQManager.Manager.expertFilters?.experts.ToArray())
            {
                View dot = new View(Activity);

                TextView label = new TextView(Activity);
                label.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);
                label.SetTextSize(ComplexUnitType.Sp, 11);
                label.Text = expert.title;

                // Each dot is 25 by 25 pixels with 15 pixels of margin before it and 5 after it.
                LinearLayout.LayoutParams dotParams = new LinearLayout.LayoutParams(25, 25);
                dotParams.MarginStart = 15;
                dotParams.MarginEnd = 5;
                dotParams.Gravity = GravityFlags.CenterVertical;


                // -2 is the Android WRAP_CONTENT value, so each label sizes itself to its text.
                LinearLayout.LayoutParams labelParams = new LinearLayout.LayoutParams(-2, -2);
                labelParams.MarginStart = 5;
                labelParams.MarginEnd = 5;
                labelParams.Gravity = GravityFlags.CenterVertical;

                label.LayoutParameters = labelParams;

                labels.Add(label);
                dot.LayoutParameters = dotParams;

                dots.Add(dot);

                dot.SetBackgroundResource(Resource.Drawable.circle_no_border);

                view.AddView(dot);
                view.AddView(label);
            }

            // Walks the pairs from the last index to the first. Views are removed by reference, so
            // the indexes in dots and labels stay valid.
            for (int i = dots.Count - 1; i >= 0; i--)
            {
                View dot = dots[i];
                TextView label = labels[i];

                if (LHQManager.Manager.isProjectionInFilter(proj, i))
                {
                    // The filter index selects the colour through the ExpertFilter values: red,
                    // blue, purple or orange tint both the dot and the label.
                    switch (i)
                    {
                        case (int)ExpertFilter.rg: var colorRed = ColorHelper.GetColor(Activity, Resource.Color.filter_border_red);
                            dot.Background.SetColorFilter(colorRed, PorterDuff.Mode.SrcAtop);
                            label.SetTextColor(colorRed);
                            break;
                        case (int)ExpertFilter.staff: var colorBlue = ColorHelper.GetColor(Activity, Resource.Color.filter_border_blue);
                            dot.Background.SetColorFilter(colorBlue, PorterDuff.Mode.SrcAtop);
                            label.SetTextColor(colorBlue);
                            break;
                        case (int)ExpertFilter.cvr: var colorPurple = ColorHelper.GetColor(Activity, Resource.Color.filter_border_purple);
                            dot.Background.SetColorFilter(colorPurple, PorterDuff.Mode.SrcAtop);
                            label.SetTextColor(colorPurple);
                            break;
                        case (int)ExpertFilter.user: var colorOrange = ColorHelper.GetColor(Activity, Resource.Color.filter_border_orange);
                            dot.Background.SetColorFilter(colorOrange, PorterDuff.Mode.SrcAtop);
                            label.SetTextColor(colorOrange);
                            break;
                        // An index that matches no known filter keeps its pair in the layout but
                        // makes it transparent, so it still takes up space.
                        default: //hide
                            dot.SetBackgroundColor(Color.Transparent);
                            label.SetTextColor(Color.Transparent);
                            break;
                    }                    
                }
                else
                {
                    // When the projection is not in this filter, its pair is removed from the
                    // container entirely.
                    view.RemoveView(dot);
                    view.RemoveView(label);
                }
            }
        }

        public void OnConfigureTab(TabLayout.Tab tab, int position)
        {
            string tabTitle = "";
            // Positions 0 and 1 match the two pages of the pager adapter; any other position gets
            // an empty title.
            switch (position)
            {
                case 0: tabTitle = "News";
                    break;
                case 1: tabTitle = "Game Logs";
                    break;
            }

            tab.SetText(tabTitle);
        }

    }
}
