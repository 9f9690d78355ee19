/*
 * Shows a player's most recent game logs, up to ten of them, in three horizontal recyclers: one
 * for game date and opponent, one for fantasy points and one for every stat. NewInstance stores
 * the projection directly in a field, not in a Bundle. OnResume loads the logs on a background
 * task only while mGamelogs is null, and OnStop clears mGamelogs, so each return to the foreground
 * fetches the logs again. When no logs come back, a "no logs" label is shown instead of the
 * recyclers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;
using System.Threading.Tasks;
using SharedQB;

namespace JallaTra.Android
{
    public class LHQGameLogFragment : AndroidX.Fragment.App.Fragment {
        public const string GAME_LOG_KEY = "GAME_LOG_KEY";

        RecyclerView mAllStatRecycler;
        RecyclerView mGameRecycler;
        RecyclerView mFptsRecycler;

        IProjection projection;
        List<Gamelog> mGamelogs;

        TextView loadingLabel;
        TextView noLogsLabel;

        /// <summary>
        /// This will return an new instance of the game log UI, showing the 
        /// player's game logs. Required for our fragment stuff.
        /// </summary>
        /// <param name="projection"></param>
        /// <returns></returns>
        public static LHQGameLogFragment NewInstance(IProjection projection) => new LHQGameLogFragment { projection = projection };

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            return inflater.Inflate(Resource.Layout.LHQGameLogFragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);

            // Get the recyclers and labels.
            mAllStatRecycler = view.FindViewById<RecyclerView>(Resource.Id.stat_recycler);
            mGameRecycler = view.FindViewById<RecyclerView>(Resource.Id.game_recycler);
            mFptsRecycler = view.FindViewById<RecyclerView>(Resource.Id.fpts_recycler);
            loadingLabel = view.FindViewById<TextView>(Resource.Id.loading);
            noLogsLabel = view.FindViewById<TextView>(Resource.Id.no_logs);
        }


        /// <summary>
        /// Async void so the lifecycle call can await the fetch; the label changes after the await
        /// run back on the UI thread's context.
        /// </summary>
        public override async void OnResume() {
            base.OnResume();
            noLogsLabel.Visibility = ViewStates.Gone;
            if (projection != null && mGamelogs == null) {
                loadingLabel.Visibility = ViewStates.Visible;
                // The fetch runs off the UI thread; getGameLogs then blocks that background thread
                // on its own inner task's Result.
                var gameLogs = await Task.Run(() => getGameLogs(projection));
                loadingLabel.Visibility = ViewStates.Gone;
                mGamelogs = gameLogs;
            }

            // Each recycler gets its own layout manager, because a LinearLayoutManager can be
            // attached to only one RecyclerView.
            var statsLayoutManager = new LinearLayoutManager(Activity, RecyclerView.Horizontal, false);
            var gameLayoutManager = new LinearLayoutManager(Activity, RecyclerView.Horizontal, false);
            var fptsLayoutManager = new LinearLayoutManager(Activity, RecyclerView.Horizontal, false);

            // A null or empty list shows the no-logs label and leaves the recyclers without new
            // adapters.
            if (mGamelogs == null || mGamelogs.Count == 0) {
                noLogsLabel.Visibility = ViewStates.Visible;
                loadingLabel.Visibility = ViewStates.Gone;
                return;
            }

            // All three adapters share the same log list, so their columns line up row by row for
            // the same games.
            var adapter = new LHQGameLogAdapter(mGamelogs, LHQGameLogAdapter.GameLogData.STATS);
            var gameAdapter = new LHQGameLogAdapter(mGamelogs, LHQGameLogAdapter.GameLogData.GAME);
            var fptsAdapter = new LHQGameLogAdapter(mGamelogs, LHQGameLogAdapter.GameLogData.FTPS);

            mAllStatRecycler.SetAdapter(adapter);
            mAllStatRecycler.SetLayoutManager(statsLayoutManager);

            mFptsRecycler.SetAdapter(fptsAdapter);
            mFptsRecycler.SetLayoutManager(fptsLayoutManager);

            mGameRecycler.SetAdapter(gameAdapter);
            mGameRecycler.SetLayoutManager(gameLayoutManager);
        }

        public override void OnStop() {
            base.OnStop();
            mGamelogs = null;
        }
        List<Gamelog> getGameLogs(IProjection proj) {
            var logs = Task.Run(() => { return DataManager.Manager.getGameLogs(DataManager.Manager.PreferredSport.Hashtag.ToLower(), proj.player.xml_id); }).Result;
            if (logs != null) {
                // Newest first, then only the first ten are kept, e.g. 15 logs keep the 10 most
                // recent and 7 logs keep all 7; a null result becomes an empty list.
                logs = logs.OrderByDescending(arg => arg._id.date).ToList();
                if (logs.Count >= 10) {
                    logs = logs.GetRange(0, 10);
                }
            } else {
                logs = new List<Gamelog>();
            }
            return logs;
        }
    }
}
