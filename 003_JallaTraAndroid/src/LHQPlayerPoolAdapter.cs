/*
 * A RecyclerView adapter for the player pool. SetPlayers replaces the projections and the sort
 * type, then redraws every row. Each new row holder forwards its ItemChanged through the adapter's
 * event and opens the player card when its name is tapped. Binding fills the row from one
 * projection and writes the label and value for the current sort.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    /// <summary>The player pool's rows: one PlayerItemViewHolder a player, with the number of the chosen sort; a tap on the name opens the player card.</summary>
    public class LHQPlayerPoolAdapter : RecyclerView.Adapter
    {
        readonly Activity activity;
        List<IProjection> players = new List<IProjection>();
        int sortType;

        public event EventHandler ItemChanged;

        public LHQPlayerPoolAdapter(Activity activity)
        {
            this.activity = activity;
        }

        public IProjection this[int position] => players[position];

        public override int ItemCount => players.Count;

        public void SetPlayers(List<IProjection> players, int sortType)
        {
            // A null list becomes an empty one, so ItemCount is 0; a non-null list is kept by
            // reference, not copied.
            this.players = players ?? new List<IProjection>();
            this.sortType = sortType;
            NotifyDataSetChanged();
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(activity).Inflate(Resource.Layout.lhq_player_item, parent, false);
            var holder = new PlayerItemViewHolder(view, activity);
            // Listeners see the adapter as sender, not the row holder.
            holder.ItemChanged += (sender, args) => ItemChanged?.Invoke(this, args);
            // holder.proj is read at tap time, so a reused holder opens the card of the player it
            // currently shows; the cast needs the activity to be a FragmentActivity.
            holder.name.Click += (sender, args) => LHQPlayerCardFragment.NewInstance(holder.proj).Show(((FragmentActivity)activity).SupportFragmentManager, "player_card");
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var playerHolder = (PlayerItemViewHolder)holder;
            // Holders are reused across positions, so the projection and both sort texts are
            // rewritten on every bind.
            playerHolder.SetProjection(players[position]);
            playerHolder.BindData();
            // sortType is the value from the latest SetPlayers call.
            playerHolder.sortTypeLabel.Text = playerHolder.GetSortTypeLabel(sortType);
            playerHolder.sortTypeValue.Text = playerHolder.GetProjectedPoints(sortType);
        }
    }
}
