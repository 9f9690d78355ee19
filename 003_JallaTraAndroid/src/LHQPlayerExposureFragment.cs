/*
 * Hosts the player exposure list. It builds the RecyclerView with LHQPlayerExposureAdapter, a
 * divider and a swipe helper, and feeds the adapter from the activity-scoped
 * LHQMultiLineupViewModel. The fragment observes distinctPlayersLiveData only between OnResume and
 * OnPause, and replaces the adapter's rows on each PlayerExposures update. A left swipe marks a
 * player as excluded and a right swipe marks it as locked in LHQManager, after which the row is
 * redrawn.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using JallaTra.Android.Classes.LineupHQExpress;
using JallaTra.Android.Models;
using JallaTra.Core.Models;
using SharedQB;
using System;
using DividerItemDecoration = AndroidX.RecyclerView.Widget.DividerItemDecoration;
using AlertDialog = Android.App.AlertDialog;

namespace JallaTra.Android
{
    public class LHQPlayerExposureFragment : AndroidX.Fragment.App.Fragment, LHQItemTouchHelper.ISwipeCallback, IObserver
    {
        public static readonly string PLAYER_EXPOSURE_DATA_KEY = "PLAYER_EXPOSURE_DATA_KEY";
        private LHQMultiLineupViewModel viewModel;
        RecyclerView mRecyclerView;
        public LHQPlayerExposureAdapter mPlayerExposureAdapter;
        ProgressBar mProgressBar;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Scoped to the activity, so every fragment of that activity gets the same view model
            // instance.
            viewModel = new ViewModelProvider(RequireActivity()).Get(Java.Lang.Class.FromType(typeof(LHQMultiLineupViewModel))) as LHQMultiLineupViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.LHQPlayerExposureFragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            mRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.playerExposureRecyclerView);


            // The adapter is created only once, so it survives view recreation while this fragment
            // instance lives.
            if (mPlayerExposureAdapter == null)
                mPlayerExposureAdapter = new LHQPlayerExposureAdapter(Activity);

            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
            mRecyclerView.SetLayoutManager(layoutManager);
            mRecyclerView.SetAdapter(mPlayerExposureAdapter);

            mRecyclerView.AddItemDecoration(new DividerItemDecoration(Activity, DividerItemDecoration.Vertical));

            // Swipe results come back through SwipeFinished because this fragment is set as the
            // callback.
            var itemTouchHelper = new MultiLineupTouchHelper(Activity, mPlayerExposureAdapter);
            itemTouchHelper.swipeCallback = this;
            new ItemTouchHelper(itemTouchHelper).AttachToRecyclerView(mRecyclerView);
        }

        public override void OnResume()
        {
            base.OnResume();

            // The fragment is both lifecycle owner and observer; pairing this call with
            // RemoveObserver in OnPause limits updates to the resumed state.
            viewModel.distinctPlayersLiveData.Observe(this, this);
        }

        public override void OnPause()
        {
            base.OnPause();
            viewModel.distinctPlayersLiveData.RemoveObserver(this);
        }

        /// <summary>
        /// The direction decides the list: a left swipe adds the projection to excludedPlayers, a
        /// right swipe tries to add it to lockedPlayers.
        /// </summary>
        public void SwipeFinished(int dir, int swipedPosition)
        {
            IProjection proj = mPlayerExposureAdapter.GetProjFromPosition(swipedPosition);
            if (dir == ItemTouchHelper.Left)
            {
                LHQManager.Manager.excludedPlayers.Add(proj);
            }

            if (dir == ItemTouchHelper.Right)
            {

                // The lock is added only if checkForSlotForPlayer allows it; otherwise an error
                // dialog with an OK button is shown.
                if (LHQManager.Manager.checkForSlotForPlayer(proj))
                {
                    LHQManager.Manager.lockedPlayers.Add(proj);
                }
                else
                {
                    // The dialog is declared before the builder so the button lambda can capture
                    // it, and Create assigns it afterwards.
                    AlertDialog dialog = null;
                    AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                    builder.SetTitle("Error Adding Projection");
                    builder.SetPositiveButton("OK", (sender, args) =>
                    {
                        dialog.Dismiss();
                    });
                    dialog = builder.Create();
                    dialog.Show();
                }
            }


            // Rebinding the row redraws the swiped item with its new red or blue tint.
            mPlayerExposureAdapter.NotifyItemChanged(swipedPosition);
        }

        /// <summary>
        /// Ignores values that are not PlayerExposures. Otherwise it empties the list and refills
        /// it only when the new list has entries, so an empty update leaves the list blank.
        /// </summary>
        public void OnChanged(Java.Lang.Object? p0)
        {
            var data = p0 as PlayerExposures;

            if (data is not null)
            {
                mPlayerExposureAdapter.Clear();
                if (data?.playerExposures != null && data != null && data.playerExposures.Count > 0)
                    mPlayerExposureAdapter.AddAll(data.playerExposures);
            }
        }
    }
}
