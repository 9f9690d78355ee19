/*
 * Shows the slate's experts in a RecyclerView and the current expert's projections in a ListView,
 * both read through an activity-scoped view model. Tapping an expert stores its index as the view
 * model's current filter and refreshes the title and the projection list. The continue button
 * navigates to the player pool.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android
{
    /// <summary>
    /// The slate's expert lists, where BUILD leads when there are some: the experts, the picks of the first one
    /// that has picks (a tap on an expert shows theirs), and on to the player pool.
    /// </summary>
    public class LHQFilterFragment : AndroidX.Fragment.App.Fragment
    {
        private LHQExpertFiltersViewModel viewModel;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Scoping to the activity, not the fragment, gives this screen the same view model
            // instance that the player pool screen fetches the same way, so the chosen filter
            // carries over to it.
            viewModel = new ViewModelProvider(RequireActivity()).Get(Java.Lang.Class.FromType(typeof(LHQExpertFiltersViewModel))) as LHQExpertFiltersViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.LHQFilterFragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Both calls run before any read of the current expert below, so the title and
            // projection list show the state these calls leave.
            viewModel.Init();
            viewModel.FindFirstFilterWithProjections();
            var experts = view.FindViewById<RecyclerView>(Resource.Id.expert_list);
            experts.SetLayoutManager(new LinearLayoutManager(Activity));
            var expertAdapter = new LHQExpertAdapter(LHQManager.Manager.expertFilters.experts);
            experts.SetAdapter(expertAdapter);
            var currentExpert = view.FindViewById<TextView>(Resource.Id.current_expert);
            // With no current expert the null-conditional yields null, and the title shows empty.
            currentExpert.Text = viewModel.GetCurrentExpert()?.title;
            var filterAdapter = new LHQFilterListAdapter(Activity, viewModel.GetCurrentExpertsProjections());
            view.FindViewById<ListView>(Resource.Id.filter_list).Adapter = filterAdapter;
            expertAdapter.ItemClick += (sender, position) =>
            {
                // The tapped adapter position becomes the filter index directly, so the expert
                // list's order and the view model's filter indexing must agree.
                viewModel.currentFilter = position;
                currentExpert.Text = viewModel.GetCurrentExpert()?.title;
                filterAdapter.UpdateFilter(viewModel.GetCurrentExpertsProjections());
            };
            view.FindViewById<Button>(Resource.Id.continue_button).Click += (sender, args) =>
                Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment).Navigate(Resource.Id.lhqPlayerPoolParentFragment);
        }
    }
}
