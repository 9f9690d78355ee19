/*
 * Shows the day's NFL parlay markets from a view model shared across the activity. The first visit
 * with an empty list starts the load. The list is drawn at once from what the model holds, and it
 * is redrawn on each marketsData post while the fragment is between resume and pause. A row tap
 * goes through the adapter to this fragment and then to the view model, which posts marketsData
 * again and so updates the highlighted rows.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Threading.Tasks;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;
using SharedParlayIQ;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace VelriDor.Android
{
    /// <summary>ParlayIQ's home: the day's NFL parlay markets; a tap adds the selection to the bet slip (again: removes it).</summary>
    public class ParlayMarketsFragment : Fragment, IObserver, ParlayMarketsFragment.IParlayOddsSelected
    {
        /// <summary>hears a market row's tap.</summary>
        public interface IParlayOddsSelected
        {
            void PropsSelected(ZENVOVIOParlayMarket zenvovioParlayMarket);

            void RemovePropToParlayBet();
        }

        private ParlayViewModel viewModel;
        private ParlaySuggestionsAdapter adapter;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Scoped to the activity, so the bet slip screen sees the same markets and selections.
            viewModel = (ParlayViewModel)new ViewModelProvider(RequireActivity()).Get(Java.Lang.Class.FromType(typeof(ParlayViewModel)));
            // Skips the fetch when an earlier visit already filled the list. Only a failed load
            // needs this continuation, which shows a toast on the UI thread; a successful one
            // posts marketsData itself.
            if (viewModel.parlayMarkets.Count == 0)
                viewModel.LoadMarkets("nfl").ContinueWith(task => Activity?.RunOnUiThread(() =>
                    Toast.MakeText(Activity, "Unable to load the markets. Please check back later.", ToastLength.Long).Show()), TaskContinuationOptions.OnlyOnFaulted);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_parlay_markets, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            adapter = new ParlaySuggestionsAdapter(Activity, this, null, false, true);
            recyclerView.SetAdapter(adapter);
            // Draws what the model already holds, since no observer is attached until OnResume.
            adapter.SetData(viewModel.parlayMarkets, viewModel.selectedParlayMarkets, null);
        }

        public override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(Activity, "parlay_markets_fragment");
            viewModel.marketsData.Observe(this, this);
        }

        public override void OnPause()
        {
            base.OnPause();
            viewModel.marketsData.RemoveObserver(this);
        }

        public void OnChanged(Java.Lang.Object p0)
        {
            // The posted value is null, so both lists are read from the view model.
            adapter.SetData(viewModel.parlayMarkets, viewModel.selectedParlayMarkets, null);
        }

        public void PropsSelected(ZENVOVIOParlayMarket zenvovioParlayMarket)
        {
            viewModel.PropSelected(zenvovioParlayMarket);
        }

        public void RemovePropToParlayBet()
        {
        }
    }
}
