/*
 * Shows a list of strings in a grid, one inflated cell per string, with the string as the cell's
 * only text.
 */
using JallaTra.Core.Models;
using JallaTra.Core;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using SharedQB;

namespace JallaTra.Android
{
    public class LHQGamesGridAdapter : BaseAdapter<string> {
        List<string> items;
        Activity context;

        public LHQGamesGridAdapter(Activity context, List<string> items) : base()
        {
            this.context = context;
            this.items = items;
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override string this[int position]
        {
            get { return items[position]; }
        }
        public override int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// Reuses convertView when given; otherwise inflates a new cell, then overwrites its text
        /// for this position.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            string game = items[position];
            var view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.LHQGamesGridCell, null);
            }
            view.FindViewById<TextView>(Resource.Id.gameview).Text = game;
            return view;
        }
    }
}
