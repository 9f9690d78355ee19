/*
 * Feeds a RecyclerView with the manager's current lineup slots, using one view type for a slot
 * that holds a projection and another for an empty slot. GetItemViewType picks the type from each
 * slot, and OnCreateViewHolder and OnBindViewHolder use it to create and cast the matching view
 * holder. ItemCount reads the manager's current list on every call, while binding uses the list
 * reference taken when the adapter was built; the two agree as long as the manager keeps the same
 * list instance.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class LHQSlotsRecyclerAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type ids; they only have to differ from each other.
        /// </summary>
        private const int EMPTY_SLOT = -1;
        private const int PLAYER_SLOT = 1;

        private Activity activity;
        private List<LHQSlots> slots = LHQManager.Manager.current_slots;
        private List<IProjection> lockedPlayers = LHQManager.Manager.lockedPlayers;

        public LHQSlotsRecyclerAdapter(Activity activity)
        {
            this.activity = activity;
        }
        
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            switch (GetItemViewType(position))
            {
                case EMPTY_SLOT:
                {
                    // An empty slot binds the slot itself; a player slot binds only its
                    // projection.
                    LHQSlots slot = slots[position];
                    ((LHQEmptySlotViewHolder) holder).BindView(slot);
                    break;
                }
                case PLAYER_SLOT:
                {
                    IProjection proj = slots[position].proj;
                    ((LHQPlayerSlotViewHolder) holder).BindView(proj);
                    break;
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case EMPTY_SLOT:
                {
                    View view = LayoutInflater.From(activity)?.Inflate(Resource.Layout.viewholder_empty_slot, parent,
                        false);
                    return new LHQEmptySlotViewHolder(activity, view);
                }
                case PLAYER_SLOT:
                {
                    View view = LayoutInflater.From(activity)
                        ?.Inflate(Resource.Layout.viewholder_player_slot, parent, false);
                    return new LHQPlayerSlotViewHolder(view);
                }
            }

            // Not reached for the two types that GetItemViewType returns.
            return null;
        }

        public override int GetItemViewType(int position)
        {
            if (slots[position].proj != null)
            {
                return PLAYER_SLOT;
            }

            return EMPTY_SLOT;
        }

        /// <summary>
        /// Returns 0 if the manager or its slot list is null.
        /// </summary>
        public override int ItemCount => LHQManager.Manager?.current_slots?.Count ?? 0;
    }
}
