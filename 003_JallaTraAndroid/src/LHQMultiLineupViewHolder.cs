/*
 * Holds the player-id text view of one lineup list row, found once when the holder is created so
 * binding can set it directly.
 */
using Android.Widget;
using View = Android.Views.View;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Card;
using Google.Android.Material.ProgressIndicator;
using JallaTra.Android.Models;
using JallaTra.Core.Models;
using Object = Java.Lang.Object;

namespace JallaTra.Android
{
	public class LHQMultiLineupViewHolder : RecyclerView.ViewHolder
	{
		public TextView playerId;

		public LHQMultiLineupViewHolder(View itemView) : base(itemView)
		{
			playerId = itemView.FindViewById<TextView>(Resource.Id.player_id);
		}
	}
}
