/*
 * Adapts a list of sports to a list view, one cell per sport showing the sport's name. The list is
 * held by reference, so changing it changes what the adapter reports, and an item's position is
 * its id.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class LHQSportListAdapter : BaseAdapter<ISport>
    {
        List<ISport> items;
        Activity context;

        public LHQSportListAdapter(Activity context, List<ISport> items) : base ()
        {
            this.context = context;
            this.items = items;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override ISport this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ISport item = items[position];
            View view = convertView;
            // A recycled cell is reused, so only the text is reset; a null item shows no name.
            if (view == null) // no view to re-use, create new
                view = context.LayoutInflater.Inflate(Resource.Layout.LHQSportListCell, null);
            view.FindViewById<TextView>(Resource.Id.sport).Text = item?.Name;
            return view;
        }

    }
}
