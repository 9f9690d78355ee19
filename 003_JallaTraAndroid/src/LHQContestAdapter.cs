/*
 * Shows a list of contests in a RecyclerView and narrows and orders it by contest type, search
 * text and sort choice. The adapter keeps the full downloaded set in my_contests and a derived
 * view in contests. updateSortAndPosition rebuilds that view from the full set on every call and
 * then redraws, so one filter never stacks on an earlier result. FilterHelper plugs into Android's
 * Filter machinery, and when it publishes it passes the query text to SetSearchText, which reruns
 * the rebuild with the remembered sort and type. Row taps go from each view holder's click handler
 * to OnClick and out through ItemClick as the row position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.RecyclerView;
using Android.Runtime;
using JallaTra.Core.Models;
using SharedQB;

namespace JallaTra.Android
{
    public class LHQContestAdapter : RecyclerView.Adapter, IFilterable
    {
        /// <summary>
        /// Compared against the raw sort index as ints, so PRIZES is 0, ENTRY_FEE 1 and
        /// ENTRY_FEE_DESCENDING 2; any other index keeps the filtered order unsorted.
        /// </summary>
        enum SortingColumns
        {
            PRIZES, ENTRY_FEE, ENTRY_FEE_DESCENDING
        }

        /// <summary>
        /// The rows on screen: ItemCount, OnBindViewHolder and the positions reported by ItemClick
        /// all index this list, which updateSortAndPosition replaces wholesale.
        /// </summary>
        public List<LHQFDContest> contests;
        JavaList<string> currentList;
        Context context;
        /// <summary>
        /// The full deserialized contest set that every rebuild starts from.
        /// </summary>
        public LHQ_FDContests my_contests;
        /// <summary>
        /// Starts at 0, so a search made before any spinner change sorts by prizes.
        /// </summary>
        private int currentSort;
        /// <summary>
        /// Internal type code that a contest's type members must contain; it starts as TOURNAMENT,
        /// so an early search shows tournaments only.
        /// </summary>
        private string currentType = "TOURNAMENT";
        public event EventHandler<int> ItemClick;

        JavaList<string> fullContestList = new JavaList<string>();

        public LHQContestAdapter(Context context, LHQ_FDContests contests)
        {
            this.context = context;
            this.my_contests = contests;
            this.contests = my_contests.contests;
        }

        public override int ItemCount
        {
            get
            {
                // With no list yet the RecyclerView simply shows no rows.
                if (contests == null) return 0;
                return contests.Count;
            }
        }
        public Filter Filter
        {
            get
            {
                // Each read makes a new FilterHelper, handing it this adapter and fullContestList
                // through that class's static fields.
                return FilterHelper.newInstance(this.fullContestList, this);
            }
        }
        void OnClick(int position)
        {
            ItemClick?.Invoke(this, position);
        }
        public class ContestViewHolder : RecyclerView.ViewHolder
        {
            public TextView contestTitleTv;
            public TextView entryValueTv;
            public TextView priceValueTv;
            public TextView prizeValueTv;


            public ContestViewHolder(View view, Action<int> listener) : base(view)
            {
                contestTitleTv = view.FindViewById<TextView>(Resource.Id.contest_title_tv);
                entryValueTv = view.FindViewById<TextView>(Resource.Id.entry_value_tv);
                priceValueTv = view.FindViewById<TextView>(Resource.Id.price_value_tv);
                prizeValueTv = view.FindViewById<TextView>(Resource.Id.prizes_value_tv);

                // LayoutPosition is read when the tap happens, so it reflects the row's current
                // place rather than its place when the holder was created.
                view.Click += (sender, e) => listener(LayoutPosition);
            }

        }

        /// <summary>the contests of the current type and sort whose name holds the search text.</summary>
        public void SetSearchText(string searchtext = null)
        {
            // currentType is already an internal code such as H2H; it matches no label in the
            // switch, falls to the default branch and is kept unchanged.
            updateSortAndPosition(currentSort, currentType, searchtext);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = holder as ContestViewHolder;

            item.contestTitleTv.Text = contests[position].display_name.format;
            // Entries over maximum size, for example 37/100.
            item.entryValueTv.Text = contests[position].entries.count.ToString() + "/" + contests[position].size.max.ToString();
            item.priceValueTv.Text = "$" + contests[position].entry_fee.ToString();
            item.prizeValueTv.Text = contests[position].prizes.summary;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because the RecyclerView attaches the row itself.
            return new ContestViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.LHQContestItemHolder, parent, false), OnClick);
        }

        public List<LHQFDContest> updateSortAndPosition(int sort_id, string contest_type, string searchtext = null)
        {
            // Maps spinner labels to type codes, for example "Head to Head" to H2H; any other
            // label is used as given and upper-cased when matched.
            switch(contest_type)
            {
                case "Beat the Score":
                    currentType = "BEAT_THE_SCORE";
                    break;
                case "Head to Head":
                    currentType = "H2H";
                    break;
                case "3-100 Player":
                    currentType = "LEAGUE";
                    break;
                case "50/50":
                    currentType = "FIFTY_FIFTY";
                    break;

                default:
                    currentType = contest_type;
                    break;
            }
            currentSort = sort_id;

            // A label "Tournament" from the default branch becomes TOURNAMENT here before the
            // Contains check.
            this.contests = this.my_contests.contests.Where(arg => arg.type._members.Contains(currentType.ToUpper())).ToList();

            if (searchtext != null)
            {
                // Case-insensitive substring match on the name; an empty string keeps every
                // contest, while null skips the step.
                this.contests = this.contests.Where(arg => arg.name.ToLower().Contains(searchtext.ToLower())).ToList();
            }

            switch (sort_id)
            {
                case (int)SortingColumns.PRIZES:
                    this.contests = this.contests.OrderByDescending(o => o.prizes.total).ToList();
                    break;
                case (int)SortingColumns.ENTRY_FEE:
                    this.contests = this.contests.OrderBy(o => o.entry_fee).ToList();
                    break;
                case (int)SortingColumns.ENTRY_FEE_DESCENDING:
                    this.contests = this.contests.OrderByDescending(o => o.entry_fee).ToList();
                    break;
            }
            // Redraws the rows from the new list.
            this.NotifyDataSetChanged();


            // The caller keeps this same list as its own copy of the visible contests.
            return this.contests;
        }
    }

    public class FilterHelper : Filter
    {


        /// <summary>
        /// Static, so they are shared by every FilterHelper; the latest newInstance call decides
        /// which adapter and list are used.
        /// </summary>
        static JavaList<string> currentList;
        static LHQContestAdapter adapter;

        public FilterHelper()
        {

        }

        public static FilterHelper newInstance(JavaList<string> currentList, LHQContestAdapter adapter)
        {
            FilterHelper.adapter = adapter;
            FilterHelper.currentList = currentList;
            return new FilterHelper();
        }



        protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
        {
            FilterResults result = new FilterResults();
            // Runs on a worker thread; a null or empty constraint returns the whole list.
            if (constraint != null && constraint.Length() > 0)
            {
                // Search
                string chars = constraint.ToString().ToUpper();
                JavaList<string> filterList = new JavaList<string>();

                for (int i = 0; i < currentList.Size(); i++)
                {

                    string item = currentList[i];

                    // Both sides are upper-cased, so the match ignores case.
                    if (item.ToUpper().Contains(chars))
                    {
                        filterList.Add(item);
                    }
                }

                result.Count = filterList.Size();
                result.Values = filterList;


            }
            else
            {
                result.Count = currentList.Size();
                result.Values = currentList;
            }
            return (result);
        }

        protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
        {
            // Runs on the UI thread; the adapter rebuilds its rows from the constraint text, and a
            // null constraint passes null, which drops the search.
            adapter.SetSearchText(constraint?.ToString());
            adapter.NotifyDataSetChanged();

        }

    }
}
