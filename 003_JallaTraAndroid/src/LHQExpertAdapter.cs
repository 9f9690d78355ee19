/*
 * Adapter that lists experts, each row showing an expert's title and expert field, and reports a
 * tapped row's position through ItemClick. The list passed to the constructor is held as given and
 * must not be null, since ItemCount reads its Count directly.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;
using SharedQB;

namespace JallaTra.Android
{
	public class LHQExpertAdapter : RecyclerView.Adapter
	{
		List<Expert> mExperts;
		public event EventHandler<int> ItemClick;

		public LHQExpertAdapter(List<Expert> experts)
		{
			this.mExperts = experts;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
            ExpertViewHolder vh;
            using (var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ExpertCell, parent, false))
            {

                // OnClick is passed in as the holder's listener, which turns a tap into an
                // ItemClick event.
                vh = new ExpertViewHolder(view, OnClick);
            }

            return vh; 
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var h = holder as ExpertViewHolder;
            // Username shows the title and FilterName shows the expert field.
            h.Username.SetText(this.mExperts[position].title);
            h.FilterName.SetText(this.mExperts[position].expert);
		}

		public override int ItemCount { get => this.mExperts.Count; }

		void OnClick(int position)
		{
			ItemClick?.Invoke(this, position);
		}

        public class ExpertViewHolder : RecyclerView.ViewHolder
        {
            public ImageView Image { get; private set; }
            public TextView Username { get; private set; }
            public TextView FilterName { get; private set; }

            public ExpertViewHolder(View itemView, Action<int> listener) : base(itemView)
            {
                Username = itemView.FindViewById<TextView>(Resource.Id.expert_username);
                FilterName = itemView.FindViewById<TextView>(Resource.Id.filter_name);
                // LayoutPosition is read at tap time, so it matches the row's current place in the
                // list.
                itemView.Click += (sender, e) => listener(LayoutPosition);
            }
        }
	}
}
