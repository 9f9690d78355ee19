/*
 * Lists the built lineups by observing the activity-scoped multi-lineup live data while resumed,
 * and hands each MultiLineup payload's entries to the adapter.
 */
using Android.OS;
using Android.Views;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using JallaTra.Android.Models;

namespace JallaTra.Android
{
    /// <summary>The built lineups: each one's header, then its players.</summary>
    public class LHQMultiLineupListFragment : AndroidX.Fragment.App.Fragment, IObserver
    {
        private LHQMultiLineupViewModel viewModel;
        private LHQMultiLineupAdapter adapter;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Activity scope keeps the view model alive beyond this fragment and shares it with
            // anything else in the activity that fetches it this way.
            viewModel = new ViewModelProvider(RequireActivity()).Get(Java.Lang.Class.FromType(typeof(LHQMultiLineupViewModel))) as LHQMultiLineupViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.LHQMultiLineupListFragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            adapter = new LHQMultiLineupAdapter(Activity);
            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.multiLineupRecyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            recyclerView.SetAdapter(adapter);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Observers are added in OnResume and removed in OnPause, so updates only arrive while
            // the fragment is in the foreground. A fresh observer receives the current value if
            // one is set, so the list catches up with anything that changed while paused.
            viewModel.multiLineupDataLiveData.Observe(this, this);
        }

        public override void OnPause()
        {
            base.OnPause();
            viewModel.multiLineupDataLiveData.RemoveObserver(this);
        }

        public void OnChanged(Java.Lang.Object p0)
        {
            // Any payload that is not a MultiLineup is ignored, and the list stays as it was.
            if (p0 is MultiLineup data)
            {
                adapter.SetItems(data.multiLineupData);
            }
        }
    }
}
