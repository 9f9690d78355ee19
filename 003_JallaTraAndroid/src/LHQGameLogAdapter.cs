/*
 * Feeds a horizontal RecyclerView of game logs in one of three modes chosen at construction. GAME
 * and FTPS produce a single item: one column with a header cell and one row per log, showing date
 * and opponent or fantasy points for the preferred site. STATS produces one column per stat key
 * found in the first log, each with that key as header and one value per log. Cells are created in
 * code and added to the holder's statHolder on every bind; OnViewRecycled removes them so a reused
 * holder starts empty. Rows alternate white and row_bg by log index, with the header always
 * row_bg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;
using JallaTra.Android;
using SharedQB;

namespace JallaTra.Android
{
    public class LHQGameLogAdapter : RecyclerView.Adapter {
        List<Gamelog> mGameLogs;
        /// <summary>
        /// Taken from the first log only; its keys decide how many STATS columns exist and what
        /// they are called, and later logs are looked up by those keys.
        /// </summary>
        Dictionary<string, double> mStats;
        GameLogData mCurrentType;

        public enum GameLogData {
            GAME,
            STATS,
            FTPS
        }

        public LHQGameLogAdapter(List<Gamelog> gameLogs, GameLogData data) {
            mGameLogs = gameLogs;
            if (gameLogs != null && gameLogs.Count > 0) {
                // With a null or empty list, or a first log whose stats are null, mStats stays
                // null and STATS mode shows no items.
                mStats = gameLogs[0]?.stats;
            }
            mCurrentType = data;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) {

            // Binding only appends views; it relies on OnViewRecycled having cleared statHolder,
            // otherwise a rebound holder would stack duplicate columns.
            if (holder is LHQGameLogViewHolder gameLogHolder) {
                switch (mCurrentType) {
                    case GameLogData.FTPS:
                        BindFpts(gameLogHolder);
                        break;
                    case GameLogData.GAME:
                        BindGameInfo(gameLogHolder);
                        break;
                    case GameLogData.STATS:
                        BindAllStats(gameLogHolder, position);
                        break;                
                }
            }
        }

        void BindFpts(LHQGameLogViewHolder vh) {

            // Converts 50dp wide and 25dp high into pixels for the current screen, e.g. a density
            // of 2 gives 100 by 50 pixels.
            float dp = TypedValue.ApplyDimension(ComplexUnitType.Dip, 50f, Application.Context.Resources.DisplayMetrics);
            float dp25 = TypedValue.ApplyDimension(ComplexUnitType.Dip, 25f, Application.Context.Resources.DisplayMetrics);
            // One LayoutParams instance is shared by the header and every value cell in the
            // column, so they all have the same size.
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams((int)dp, (int)dp25);
            TextView headerLabel = new TextView(vh.ItemView.Context)
            {
                LayoutParameters = layoutParams,
                Gravity = GravityFlags.Start | GravityFlags.CenterVertical,
                Text = "FPTS"
            };
            headerLabel.SetTextColor(ColorHelper.GetColor(vh.ItemView.Context, Resource.Color.black));
            headerLabel.SetBackgroundResource(Resource.Color.row_bg);
            headerLabel.SetPadding(15, 5, 5, 5);
            vh.statHolder.AddView(headerLabel);

            for (int i = 0; i < mGameLogs.Count; ++i) {
                // Fantasy points are keyed by the preferred site id as a string; a missing key
                // leaves val at 0, shown as "0.00".
                mGameLogs[i].fpts.TryGetValue(DataManager.Manager.PreferredSite.Id.ToString(), out double val);
                var textView = new TextView(Application.Context) {
                    Gravity = GravityFlags.Start | GravityFlags.CenterVertical,
                    LayoutParameters = layoutParams
                };
                textView.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.lhq_light_blue));
                textView.Text = val.ToString("0.00");
                textView.SetPadding(15, 5, 5, 5);

                vh.statHolder.AddView(textView);
                // Odd log indexes get row_bg and even ones white, e.g. log 0 white, log 1 shaded,
                // log 2 white.
                textView.SetBackgroundResource(i % 2 == 1 ? Resource.Color.row_bg : Resource.Color.white);
            }
        }

        void BindGameInfo(LHQGameLogViewHolder vh) {
            // Without a context or its resources there is nothing to measure dimensions with, so
            // the column is left empty.
            if (vh.ItemView.Context?.Resources == null) return;

            float dp = TypedValue.ApplyDimension(ComplexUnitType.Dip, 100f, vh.ItemView.Context.Resources.DisplayMetrics);
            float dp25 = TypedValue.ApplyDimension(ComplexUnitType.Dip, 25f, vh.ItemView.Context.Resources.DisplayMetrics);
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams((int)dp, (int)dp25);
            //Adding header
            TextView headerLabel = new TextView(vh.ItemView.Context)
            {
                LayoutParameters = layoutParams,
                Gravity = GravityFlags.Start | GravityFlags.CenterVertical,
                Text = "Game"
            };
            headerLabel.SetTextColor(ColorHelper.GetColor(vh.ItemView.Context, Resource.Color.black));
            headerLabel.SetBackgroundResource(Resource.Color.row_bg);
            headerLabel.SetPadding(15, 5, 5, 5);
            vh.statHolder.AddView(headerLabel);
            //We need a small layout for the Date & Opposing team

            ViewGroup.LayoutParams widthParam = new LinearLayout.LayoutParams((int)(dp / 2f), (int)dp25);

            for (int i = 0; i < mGameLogs.Count; ++i) {
                var log = mGameLogs[i];
                var dateView = new TextView(vh.ItemView.Context)
                {
                    LayoutParameters = widthParam,
                    Gravity = GravityFlags.Start | GravityFlags.CenterVertical,
                    Text = log._id.date.ToString("M/d")
                };
                dateView.SetTextColor(ColorHelper.GetColor(vh.ItemView.Context, Resource.Color.light_grey));
                dateView.SetPadding(15, 5, 5, 5);

                var textView = new TextView(vh.ItemView.Context)
                {
                    LayoutParameters = widthParam,
                    Gravity = GravityFlags.Start | GravityFlags.CenterVertical
                };
                textView.SetTextColor(ColorHelper.GetColor(vh.ItemView.Context, Resource.Color.black));
                textView.SetPadding(15, 5, 5, 5);

                // A home game shows the away team as is; an away game shows "@" plus the home
                // team, e.g. "@AAA".
                if (log.is_home) {
                    textView.Text = log.away;
                } else {
                    textView.Text = "@" + log.home;
                }

                LinearLayout layout = new LinearLayout(vh.ItemView.Context) { LayoutParameters = layoutParams };
                layout.SetBackgroundResource(i % 2 == 1 ? Resource.Color.row_bg : Resource.Color.white);
                layout.Orientation = Orientation.Horizontal;
                layout.AddView(dateView);
                layout.AddView(textView);
                vh.statHolder.AddView(layout);
            }
        }

        void BindAllStats(LHQGameLogViewHolder vh, int position) {
            var keys = new List<string>();
            // STATS needs the first log's keys; without them no header or values are added.
            if (mStats == null) return;
            keys = mStats.Keys.ToList();
            if (vh.ItemView.Context?.Resources == null) return;

            float dp = TypedValue.ApplyDimension(ComplexUnitType.Dip, 50f, vh.ItemView.Context.Resources.DisplayMetrics);
            float dp25 = TypedValue.ApplyDimension(ComplexUnitType.Dip, 25f, vh.ItemView.Context.Resources.DisplayMetrics);
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams((int)dp, (int)dp25);

            //Adding header
            TextView headerLabel = new TextView(vh.ItemView.Context)
            {
                LayoutParameters = layoutParams,
                Gravity = GravityFlags.Start | GravityFlags.CenterVertical,
                Text = keys[position].ToUpper()
            };
            headerLabel.SetTextColor(ColorHelper.GetColor(vh.ItemView.Context, Resource.Color.black));
            headerLabel.SetBackgroundResource(Resource.Color.row_bg);
            headerLabel.SetPadding(15, 5, 5, 5);
            vh.statHolder.AddView(headerLabel);

            for (int i = 0; i < mGameLogs.Count; ++i) {
                var log = mGameLogs[i];

                if (headerLabel.Text != null) {
                    // The lookup key is the header text lowercased, e.g. key "pts" gives header
                    // "PTS" and lookup "pts"; a log without that key leaves val at 0.
                    log.stats.TryGetValue(headerLabel.Text.ToLower(), out double val);
                    var textView = new TextView(vh.ItemView.Context)
                    {
                        LayoutParameters = layoutParams,
                        Gravity = GravityFlags.Start | GravityFlags.CenterVertical
                    };
                    textView.SetBackgroundResource(i % 2 == 1 ? Resource.Color.row_bg : Resource.Color.white);
                    textView.SetTextColor(ColorHelper.GetColor(textView.Context, Resource.Color.light_grey));
                    // Up to two decimals with trailing zeros dropped, e.g. 3 shows "3", 2.5 shows
                    // "2.5" and 1.236 shows "1.24".
                    textView.Text = $"{val:0.##}";
                    textView.SetPadding(15, 5, 5, 5);

                    vh.statHolder.AddView(textView);
                }
            }
        }

        /// <summary>
        /// Clears the cells added during binding so the holder can be bound to another column
        /// without leftovers.
        /// </summary>
        public override void OnViewRecycled(Java.Lang.Object holder) {
            base.OnViewRecycled(holder);
            if (!(holder is LHQGameLogViewHolder)) return;
            var gameLogHolder = holder as LHQGameLogViewHolder;
            gameLogHolder.statHolder.RemoveAllViews();
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            return new LHQGameLogViewHolder(LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.LHQGameLogViewHolder, parent, false));
        }

        /// <summary>
        /// GAME and FTPS are each a single column; STATS has one column per key of the first log's
        /// stats, or 0 when those are missing.
        /// </summary>
        public override int ItemCount
        {
            get {
                int i;
                switch (mCurrentType) {
                    case GameLogData.FTPS:
                        i = 1;
                        break;
                    case GameLogData.GAME:
                        i = 1;
                        break;
                    case GameLogData.STATS:
                        i = mStats?.Count ?? 0;
                        break;
                    default:
                        i = 0;
                        break;
                }

                return i;
            }
        }
    }

    /// <summary>
    /// Holds the inflated cell and the LinearLayout into which the adapter adds each column's
    /// header and value cells.
    /// </summary>
    public class LHQGameLogViewHolder : RecyclerView.ViewHolder {
        public TextView stat;
        public LinearLayout statHolder;

        public LHQGameLogViewHolder(View itemView) : base(itemView) {
            stat = itemView.FindViewById<TextView>(Resource.Id.stat);
            statHolder = itemView.FindViewById<LinearLayout>(Resource.Id.stat_holder);
        }
    }
}
