/*
 * View holder for a lineup slot that has no player yet. It shows the slot's position name and a
 * "see all" link that opens the player pool filtered to that position.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.Navigation;
using AndroidX.AppCompat.Widget;

using Android.Graphics;

using JallaTra.Core.Models;
using SharedQB;

namespace JallaTra.Android
{
    public class LHQEmptySlotViewHolder : RecyclerView.ViewHolder
    {
        TextView slotTitle;
        TextView seeAll;
        Activity activity;
        LHQSlots slot; // the slot bound last, read by the one click handler

        public LHQEmptySlotViewHolder(Activity activity, View itemView) : base(itemView)
        {
            this.activity = activity;
            slotTitle = itemView.FindViewById<TextView>(Resource.Id.slot_title);
            seeAll = itemView.FindViewById<TextView>(Resource.Id.see_all_view);
            // Attached once per holder; it reads the slot field when clicked, so a recycled holder
            // opens the position bound most recently, and BindView must run before any click.
            seeAll.Click += delegate (object sender, System.EventArgs args)
            {
                Bundle bundle = new Bundle();
                // The player pool reads the position under SELECTED_POSITION and sees
                // COMING_FROM_LINEUP as false.
                bundle.PutString("SELECTED_POSITION", slot.posName);
                bundle.PutBoolean("COMING_FROM_LINEUP", false);
                Navigation.FindNavController(activity, Resource.Id.nav_host_fragment).Navigate(Resource.Id.lhqPlayerPoolParentFragment, bundle);
            };
        }

        public void BindView(LHQSlots slot)
        {
            this.slot = slot;
            slotTitle.Text = slot.posName;
            // For a slot named QB this reads "see all QB".
            seeAll.Text = "see all " + slot.posName;
        }
    }
}
