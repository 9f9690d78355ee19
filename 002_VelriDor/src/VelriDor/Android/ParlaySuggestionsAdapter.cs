/*
 * RecyclerView adapter that shows one row per market side and reports taps to a listener. SetData
 * replaces the rows with a filtered copy of the given markets and keeps a reference to the
 * selection list. Binding reads that selection list each time it runs.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;
using SharedParlayIQ;

namespace VelriDor.Android
{
    /// <summary>
    /// Parlay markets, one row a side: game, market, line, price and simulated hit percent; a selected one is
    /// highlighted, and a tap hands the row to the listener. The filter keeps rows whose market or game names it.
    /// </summary>
    public class ParlaySuggestionsAdapter : RecyclerView.Adapter
    {
        private readonly Context context;
        private readonly ParlayMarketsFragment.IParlayOddsSelected listener;
        private List<ZENVOVIOParlayMarket> markets = new List<ZENVOVIOParlayMarket>();
        private IList<ZENVOVIOParlayMarket> selected = new List<ZENVOVIOParlayMarket>();

        /// <param name="header">a view above the rows (none here)</param>
        /// <param name="isBetSlip">the rows are the slip's selections</param>
        /// <param name="showGame">each row names its game</param>
        public ParlaySuggestionsAdapter(Context context, ParlayMarketsFragment.IParlayOddsSelected listener, View header, bool isBetSlip, bool showGame)
        {
            this.context = context;
            this.listener = listener;
        }

        public override int ItemCount => markets.Count;

        public void SetData(IList<ZENVOVIOParlayMarket> markets, IList<ZENVOVIOParlayMarket> selected, string filter)
        {
            // Case-insensitive substring match on "name away @ home". A null or empty filter keeps
            // every market; a filter of "kc" keeps any row whose text contains "KC".
            this.markets = markets.Where(market => string.IsNullOrEmpty(filter) || (market.odds.name + " " + market.game.away + " @ " + market.game.home)
                .Contains(filter, System.StringComparison.OrdinalIgnoreCase)).ToList();
            this.selected = selected;
            NotifyDataSetChanged();
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var holder = new MarketViewHolder(LayoutInflater.From(context).Inflate(Resource.Layout.parlay_market_item, parent, false));
            // The handler is attached once per holder and looks up the row at tap time, so a
            // recycled holder reports its current market. NoPosition means the row is being
            // removed or is not yet laid out.
            holder.ItemView.Click += (sender, args) =>
            {
                if (holder.AdapterPosition != RecyclerView.NoPosition)
                    listener.PropsSelected(markets[holder.AdapterPosition]);
            };
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var row = (MarketViewHolder)holder;
            var market = markets[position];
            var price = market.odds.price[market.side];
            row.game.Text = market.game.away + " @ " + market.game.home;
            row.market.Text = market.odds.name + ": " + market.side + (market.odds.type == "moneyline" ? "" : " " + market.odds.line);
            // Positive American prices get a plus sign: 150 shows "+150", and -110 shows "-110".
            row.price.Text = (price > 0 ? "+" : "") + price;
            row.percent.Text = market.percent + "%";
            // A row is highlighted when a selection has the same market xid and the same side, so
            // only the chosen side of a market is marked.
            row.ItemView.SetBackgroundColor(selected.Any(s => s.odds.meta.xid == market.odds.meta.xid && s.side == market.side) ? Color.ParseColor("#cce5ff") : Color.Transparent);
        }

        private class MarketViewHolder : RecyclerView.ViewHolder
        {
            public TextView game, market, price, percent;

            public MarketViewHolder(View view) : base(view)
            {
                game = view.FindViewById<TextView>(Resource.Id.game);
                market = view.FindViewById<TextView>(Resource.Id.market);
                price = view.FindViewById<TextView>(Resource.Id.price);
                percent = view.FindViewById<TextView>(Resource.Id.percent);
            }
        }
    }
}
