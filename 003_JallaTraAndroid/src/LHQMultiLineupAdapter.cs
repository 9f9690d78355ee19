/*
 * RecyclerView adapter over a flat list of multi-lineup entries mixing header entries and player
 * entries. An entry's ObjType picks the row layout, and its runtime type picks the text that is
 * bound.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;
using SharedQB;

namespace JallaTra.Android
{
    /// <summary>The rows of the built lineups: a header (MultiLineupType.ObjectType.Header) and a row a player.</summary>
    public class LHQMultiLineupAdapter : RecyclerView.Adapter
    {
        readonly Activity activity;
        List<MultiLineupType> items = new List<MultiLineupType>();

        public LHQMultiLineupAdapter(Activity activity)
        {
            this.activity = activity;
        }

        public void SetItems(List<MultiLineupType> items)
        {
            // Copies the incoming list, turning null into an empty list, so later changes to the
            // caller's list don't reach the adapter without another SetItems; NotifyDataSetChanged
            // then redraws every row.
            this.items = new List<MultiLineupType>(items ?? new List<MultiLineupType>());
            NotifyDataSetChanged();
        }

        public override int ItemCount => items.Count;

        /// <summary>
        /// The view type is the entry's ObjType. OnCreateViewHolder compares it with the Header
        /// enum value and gives any other value a player row.
        /// </summary>
        public override int GetItemViewType(int position) => items[position].ObjType;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == (int)MultiLineupType.ObjectType.Header)
            {
                var header = LayoutInflater.From(activity).Inflate(Resource.Layout.LHQMultiLineupHeader, parent, false);
                return new LHQMultiLineupHeaderItem(header) { lineupId = header.FindViewById<TextView>(Resource.Id.lineup_id) };
            }
            var row = LayoutInflater.From(activity).Inflate(Resource.Layout.LHQMultiLineupItem, parent, false);
            return new LHQMultiLineupViewHolder(row) { playerId = row.FindViewById<TextView>(Resource.Id.player_id) };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The preferred site's Id picks which site's position, salary and projection each
            // player row shows.
            var siteId = DataManager.Manager.PreferredSite.Id;
            switch (items[position])
            {
                case Header header:
                    ((LHQMultiLineupHeaderItem)holder).lineupId.Text =
                        $"Lineup {header.index}: {header.lineup.projPts:0.00} PTS, ${header.lineup.salary:N0}";
                    break;
                case ProjectionItem item:
                    var proj = item.projection;
                    ((LHQMultiLineupViewHolder)holder).playerId.Text =
                        $"{proj.schedule.GetPositionString(siteId)} {proj.GetNameFromProjection()} {proj.getTeamHashTag()} "
                        + $"{proj.schedule.GetSalaryString(siteId, LHQManager.Manager.currentSlate?.importId)} {proj.getProjection(siteId):0.00}";
                    break;
            }
        }
    }
}
