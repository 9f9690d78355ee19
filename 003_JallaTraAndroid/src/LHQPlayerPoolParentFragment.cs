/*
 * Drives the player pool screen from the activity-scoped expert filters view model. Spinner and
 * search changes build new sort parameters and push them to the view model, and swipes on the pool
 * list add or exclude a player. Four observed live data streams redraw the two lists and start
 * background saves of slate data. OnResume refreshes the data and rebuilds the position choices
 * before attaching the observers, and OnPause detaches them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using JallaTra.Android.Classes.LineupHQExpress;
using JallaTra.Android.Models;

namespace JallaTra.Android
{
    /// <summary>
    /// The slate's player pool: the players by position, search text and sort, the excluded ones below them,
    /// and the lineup (SlotsFragment). A swipe right locks a player into the lineup, a swipe left excludes him.
    /// The multi-lineup builder goes on from here to its build rules.
    /// </summary>
    public class LHQPlayerPoolParentFragment : AndroidX.Fragment.App.Fragment, IObserver, LHQItemTouchHelper.ISwipeCallback
    {
        private LHQExpertFiltersViewModel viewModel;
        private Spinner positionSpinner;
        private Spinner sortSpinner;
        private EditText searchText;
        private LHQPlayerPoolAdapter poolAdapter;
        private LHQPlayerPoolAdapter excludedAdapter;
        /// <summary>
        /// Index-aligned with the position spinner: entry 0 is "ALL", then each distinct slot
        /// position name, so a selected index maps straight back to a filter string.
        /// </summary>
        private List<string> positions = new List<string>();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            viewModel = new ViewModelProvider(RequireActivity()).Get(Java.Lang.Class.FromType(typeof(LHQExpertFiltersViewModel))) as LHQExpertFiltersViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.LHQPlayerPoolParentFragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            positionSpinner = view.FindViewById<Spinner>(Resource.Id.position_spinner);
            sortSpinner = view.FindViewById<Spinner>(Resource.Id.sort_spinner);
            searchText = view.FindViewById<EditText>(Resource.Id.search_text);

            poolAdapter = new LHQPlayerPoolAdapter(Activity);
            excludedAdapter = new LHQPlayerPoolAdapter(Activity);
            poolAdapter.ItemChanged += (sender, args) => Refresh();
            excludedAdapter.ItemChanged += (sender, args) => Refresh();
            var playerList = view.FindViewById<RecyclerView>(Resource.Id.player_list);
            playerList.SetLayoutManager(new LinearLayoutManager(Activity));
            playerList.SetAdapter(poolAdapter);
            // Only the pool list gets the swipe helper, so swiped positions always refer to
            // poolAdapter.
            new ItemTouchHelper(new LHQItemTouchHelper(this)).AttachToRecyclerView(playerList);
            var excludedList = view.FindViewById<RecyclerView>(Resource.Id.excluded_list);
            excludedList.SetLayoutManager(new LinearLayoutManager(Activity));
            excludedList.SetAdapter(excludedAdapter);

            sortSpinner.Adapter = ArrayAdapter.CreateFromResource(Activity, Resource.Array.player_pool_sorts, Resource.Layout.PlayerPoolSpinner);
            sortSpinner.ItemSelected += (sender, args) => Sort(sortType: args.Position);
            // Reads the positions field when the event fires, so it must hold the list the spinner
            // adapter was built from; OnResume assigns both together.
            positionSpinner.ItemSelected += (sender, args) => Sort(position: positions[args.Position]);
            searchText.TextChanged += (sender, args) => Sort(query: searchText.Text);
            var buildRules = view.FindViewById<Button>(Resource.Id.build_rules_button);
            // The static flag is read once, when the view is created, and the button is shown only
            // in multi-lineup mode.
            buildRules.Visibility = LHQManager.isMultiBuilder ? ViewStates.Visible : ViewStates.Gone;
            buildRules.Click += (sender, args) => AndroidX.Navigation.Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment).Navigate(Resource.Id.lhqBuildRulesFragment);
        }

        public override void OnResume()
        {
            base.OnResume();
            // On each resume, a position passed in the arguments replaces the stored position
            // filter. The stored sort type is kept, and the new parameters carry no query.
            var selected = Arguments?.GetString("SELECTED_POSITION");
            if (selected != null)
            {
                viewModel.playerPoolSort.SetValue(new PlayerPoolSortParams { positionFilter = selected, sortType = viewModel.GetSortParams().sortType });
            }
            viewModel.UpdateLiveData();
            // e.g. slots QB, RB, RB, WR, FLEX give ALL, QB, RB, WR, FLEX.
            positions = new List<string> { "ALL" }.Concat(viewModel.slots.Select(slot => slot.posName).Distinct()).ToList();
            positionSpinner.Adapter = new ArrayAdapter<string>(Activity, Resource.Layout.PlayerPoolSpinner, positions);
            var sortParams = viewModel.GetSortParams();
            // IndexOf returns -1 when the stored filter is not one of the positions, and Max turns
            // that into 0, which selects "ALL".
            positionSpinner.SetSelection(System.Math.Max(0, positions.IndexOf(sortParams.positionFilter)));
            sortSpinner.SetSelection(sortParams.sortType);
            // Each stream delivers its current value to a new observer if a value is set, so the
            // lists fill as soon as the fragment resumes.
            viewModel.fullPlayerPool.Observe(this, this);
            viewModel.excludedPlayers.Observe(this, this);
            viewModel.includedPlayers.Observe(this, this);
            viewModel.observableSlots.Observe(this, this);
        }

        public override void OnPause()
        {
            base.OnPause();
            viewModel.fullPlayerPool.RemoveObserver(this);
            viewModel.excludedPlayers.RemoveObserver(this);
            viewModel.includedPlayers.RemoveObserver(this);
            viewModel.observableSlots.RemoveObserver(this);
        }

        /// <summary>
        /// Any argument left null keeps the view model's current value, so each handler changes one
        /// field; e.g. Sort(query: "ma") keeps the sort type and the position filter. The result is
        /// stored in the live data and then applied.
        /// </summary>
        private void Sort(int? sortType = null, string position = null, string query = null)
        {
            var current = viewModel.GetSortParams();
            var sortParams = new PlayerPoolSortParams
            {
                sortType = sortType ?? current.sortType,
                positionFilter = position ?? current.positionFilter,
                query = query ?? current.query,
            };
            viewModel.playerPoolSort.SetValue(sortParams);
            viewModel.UpdateSortAndPosition(sortParams);
        }

        public void SwipeFinished(int dir, int swipedPosition)
        {
            var proj = poolAdapter[swipedPosition];
            // A right swipe adds the player only when the view model reports a free slot for him.
            // A right swipe without one, and any direction other than Left, changes nothing, and
            // only Refresh runs.
            if (dir == ItemTouchHelper.Right && viewModel.CheckForPlayerSlot(proj))
            {
                viewModel.AddPlayer(proj);
            }
            else if (dir == ItemTouchHelper.Left)
            {
                viewModel.ExcludePlayer(proj);
            }
            Refresh();
        }

        /// <summary>after a change to the lineup or the pool: the lists, the slots and the salaries again.</summary>
        private void Refresh()
        {
            viewModel.UpdateLiveData();
            viewModel.SetSlots();
        }

        public void OnChanged(Java.Lang.Object p0)
        {
            // The payload type picks the work. A PlayerPool refills the pool list, and
            // ExcludedPlayers refills the excluded list. Anything else (included players or slots)
            // only redraws both lists. The last two cases also start saveSlateData on a pool
            // thread without awaiting it.
            switch (p0)
            {
                case PlayerPool pool:
                    poolAdapter.SetPlayers(pool.playerPool, viewModel.GetSortParams().sortType);
                    break;
                case ExcludedPlayers excluded:
                    excludedAdapter.SetPlayers(excluded.excludedPlayers.ToList(), viewModel.GetSortParams().sortType);
                    Task.Run(LHQManager.Manager.saveSlateData);
                    break;
                default:
                    poolAdapter.NotifyDataSetChanged();
                    excludedAdapter.NotifyDataSetChanged();
                    Task.Run(LHQManager.Manager.saveSlateData);
                    break;
            }
        }
    }
}
