/*
 * Holds the views of one exposure row, looked up once from the inflated layout, plus the handler
 * delegates the adapter stores so it can detach them on rebind. BindView loads the team logo with
 * Glide and registers this holder as the listener. The listener shows either the logo or the team
 * hashtag text, depending on whether the load succeeds.
 */
using Android.App;
using Android.App.Roles;
using Android.Icu.Text;
using Android.Views;
using Android.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Annotations;
using Bumptech.Glide.Load;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;
using Bumptech.Glide.Signature;
using Bumptech.Glide.Util;
using JallaTra.Core.Models;
using SharedQB;
using System;
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android
{
    public class LHQPlayerExposureViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder, IRequestListener
    {

        Activity activity;
        public ImageView teamImage;
        public TextView playerName, teamName, positionName, teamHashTag;
        public LinearLayout expertDots;
        public EditText minOwnership, maxOwnership;
        public TextView percentage, numberOfLineups;
        public TextView pOwn;
        /// <summary>
        /// The four expert-filter dots, passed in this order to the adapter's SetUpExpertDots.
        /// </summary>
        public View c1, c2, c3, c4;
        /// <summary>
        /// Set by the adapter on each bind so the previous bind's delegates can be unsubscribed
        /// first.
        /// </summary>
        public EventHandler<TextView.EditorActionEventArgs> minEditorActionHandler, maxEditorActionHandler;
        public EventHandler<View.FocusChangeEventArgs> minFocusChangeHandler, maxFocusChangeHandler;

        public LHQPlayerExposureViewHolder(Activity activity, View itemView) : base(itemView)
        {
            this.activity = activity;

            teamImage = itemView.FindViewById<ImageView>(Resource.Id.team_icn);
            playerName = itemView.FindViewById<TextView>(Resource.Id.player_name);
            teamName = itemView.FindViewById<TextView>(Resource.Id.team_name);
            positionName = itemView.FindViewById<TextView>(Resource.Id.position_name);
            percentage = itemView.FindViewById<TextView>(Resource.Id.percentage);
            pOwn = itemView.FindViewById<TextView>(Resource.Id.p_own);
            expertDots = itemView.FindViewById<LinearLayout>(Resource.Id.filter_view);
            minOwnership = itemView.FindViewById<EditText>(Resource.Id.min_ownership);
            maxOwnership = itemView.FindViewById<EditText>(Resource.Id.max_ownership);
            numberOfLineups = itemView.FindViewById<TextView>(Resource.Id.number_of_lineups);
            teamHashTag = itemView.FindViewById<TextView>(Resource.Id.team_hashtag);

            c1 = itemView.FindViewById<View>(Resource.Id.circle_1);
            c2 = itemView.FindViewById<View>(Resource.Id.circle_2);
            c3 = itemView.FindViewById<View>(Resource.Id.circle_3);
            c4 = itemView.FindViewById<View>(Resource.Id.circle_4);
        }

        public void BindView(IProjection projection)
        {
            // The logo address is built from the preferred sport's lowercased hashtag and the team
            // hashtag.
            var teamImg = "https://team-images.example/team-logos/" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/" + projection.getTeamHashTag() + ".png";

            // This holder is the request listener, so the two callbacks below decide which of logo
            // and hashtag is visible.
            Glide.With(activity).Load(teamImg).Listener(this).Into(teamImage);
        }

        /// <summary>
        /// On failure the logo is hidden and the hashtag is shown, unless its text is empty.
        /// Returning false lets Glide carry on with its default failure handling.
        /// </summary>
        public bool OnLoadFailed(GlideException? p0, Java.Lang.Object? p1, ITarget? p2, bool p3)
        {
            teamImage.SetVisibility(ViewStates.Gone);
            
            teamHashTag.SetVisibility(ViewStates.Visible);
            teamHashTag.SetVisibility(string.IsNullOrEmpty(teamHashTag.Text) ? ViewStates.Gone : ViewStates.Visible);
            
            return false;
        }

        /// <summary>
        /// On success the logo is shown and the hashtag hidden; returning false lets Glide put the
        /// image into the view.
        /// </summary>
        public bool OnResourceReady(Java.Lang.Object? p0, Java.Lang.Object? p1, ITarget? p2, DataSource? p3, bool p4)
        {
            
            teamImage.SetVisibility(ViewStates.Visible);
            teamHashTag.SetVisibility(ViewStates.Gone);
            
            return false;
        }
    }
}
