/*
 * Holds the lineup-id text view of a header row, looked up once when the holder is built so
 * binding only sets its text.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android;

public class LHQMultiLineupHeaderItem : RecyclerView.ViewHolder
{
	public TextView lineupId;

	public LHQMultiLineupHeaderItem(View itemView) : base(itemView)
	{
		lineupId = itemView.FindViewById<TextView>(Resource.Id.lineup_id);
	}
}
