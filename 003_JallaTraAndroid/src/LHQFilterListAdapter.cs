/*
 * Displays a list of projections as inflated cells, filled from the projection and from the
 * preferred site and sport held by DataManager.Manager. GetView sets the name, position, salary,
 * projected points and a circular headshot loaded through Glide, then the team and opponent
 * labels, and only for sport id 2 fills the pitcher, batting order or line, and weather rows.
 * UpdateFilter swaps the backing list and asks the list view to redraw. GetHeadshotByPosition
 * reuses GetView to build a throwaway cell and reads the bitmap out of its image view.
 */
using JallaTra.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Bumptech.Glide;
using Bumptech.Glide.Request;
using SharedQB;

namespace JallaTra.Android
{
    public class LHQFilterListAdapter : BaseAdapter<IProjection> {
        /// <summary>
        /// Held by reference, not copied, so Count, the indexer and GetView all read whatever list
        /// was last passed in through the constructor or UpdateFilter.
        /// </summary>
        List<IProjection> items;
        Activity context;
        public LHQFilterListAdapter(Activity context, List<IProjection> items) : base()
        {
            this.context = context;
            this.items = items;
        }
        /// <summary>
        /// The id is just the position, so ids are not tied to a projection and change meaning
        /// after UpdateFilter reorders or filters the list.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override IProjection this[int position]
        {
            get { return items[position]; }
        }
        public override int Count
        {
            get { return items.Count; }
        }

        public IProjection GetProjectionByPosition(int pos) {
            return items[pos];
        }

        /// <summary>
        /// Calls GetView with a null convertView, so a fresh cell is inflated and a new Glide load
        /// is started into it; the result is the image view's current drawable as a Bitmap, or null
        /// when that drawable is not a BitmapDrawable at the moment of the call.
        /// </summary>
        public Bitmap GetHeadshotByPosition(int pos) {
            View view = GetView(pos, null, null);
            ImageView im = view.FindViewById<ImageView>(Resource.Id.player_profile_image);
            return (im.Drawable as global::Android.Graphics.Drawables.BitmapDrawable)?.Bitmap;
        }

        /// <summary>
        /// A recycled convertView keeps whatever the previous position set, so each field below
        /// that varies by case is set or hidden explicitly rather than left alone.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            IProjection proj = items[position];
            var view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.LHQFilterListCell, null);
            }
            // Takes only the first character of the first name, e.g. "John" and "Smith" give "J.
            // Smith"; an empty first name makes ElementAt throw.
            view.FindViewById<TextView>(Resource.Id.name).Text = proj.player.first_name.ElementAt(0).ToString() + ". " + proj.player.last_name;
            view.FindViewById<TextView>(Resource.Id.position).Text = proj.player.position;
            view.FindViewById<TextView>(Resource.Id.salary).Text = proj.schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id);
            // Projection for the preferred site followed by a suffix, e.g. 12.5 shows as "12.5
            // PROJ PTS".
            view.FindViewById<TextView>(Resource.Id.projected_points).Text = proj.getProjection(DataManager.Manager.PreferredSite.Id).ToString() + " PROJ PTS";

            TextView vegasTV = view.FindViewById<TextView>(Resource.Id.vegas_line);
            TextView battingTV = view.FindViewById<TextView>(Resource.Id.batting_order);
            // The headshot URL depends on the player's xml_id and the lowercased hashtag of the
            // preferred sport.
            string urlString = ImageUtils.createHeadshotUrlString(proj.player.xml_id, DataManager.Manager.PreferredSport.Hashtag.ToLower());
            Glide.With(context).Load(urlString).CircleCrop().Into(view.FindViewById<ImageView>(Resource.Id.player_profile_image));
            var sportId = DataManager.Manager.PreferredSport.Id;
            var awayTeam = proj.schedule.team_away;
            var homeTeam = proj.schedule.team_home;
            // The player's team id is converted to a long so it can be compared with the
            // schedule's home team id.
            var playerTeamId = Convert.ToInt64(proj.player.team_id);
            var teamHashtag = "";
            var oppositionHashtag = "";
            // Sport id 6 leaves both strings empty, so the opponent label is cleared and no team
            // label is set.
            if (DataManager.Manager.PreferredSport.Id == 6) {
                teamHashtag = "";
            } else if (playerTeamId == homeTeam.id) {
                teamHashtag = "vs " + awayTeam.hashtag;
                oppositionHashtag = homeTeam.hashtag;
            } else {
                teamHashtag = "@ " + homeTeam.hashtag;
                oppositionHashtag = awayTeam.hashtag;
            }

            if(sportId == 6) {
                view.FindViewById<TextView>(Resource.Id.opponent).Text = teamHashtag;
            } else {
                view.FindViewById<TextView>(Resource.Id.team).Text = oppositionHashtag;
                view.FindViewById<TextView>(Resource.Id.opponent).Text = teamHashtag;

            }

            // Only case 2 changes the cell; every other listed sport id, and any unlisted one,
            // falls through with nothing more set.
            switch (sportId)
            {
                case 1://NFL
                    break;
                case 2:
                    if (proj.pitcher != null) {
                        JallaTra.Core.Models.Projection pitch = proj.pitcher;
                        // Shows the opposing pitcher as last name and hand, e.g. "Smith (R)"; with
                        // no pitcher the text is cleared so a recycled cell does not show a stale
                        // name.
                        view.FindViewById<TextView>(Resource.Id.opposing_pitcer).Text = $"{pitch.last_name} ({pitch.hand})";
                    } else {
                        view.FindViewById<TextView>(Resource.Id.opposing_pitcer).Text = "";
                    }
                    // Hidden first and shown again only when the batting order is confirmed, so
                    // recycled cells never keep the icon by mistake.
                    view.FindViewById<ImageView>(Resource.Id.batting_order_confirmed).Visibility = ViewStates.Gone;
                    // A batting order takes priority over the line: when both exist, only the
                    // batting order row is shown.
                    if (proj.batting_order != null) {
                        //User has lineup view
                        battingTV.Visibility = ViewStates.Visible;
                        vegasTV.Visibility = ViewStates.Gone;
                        battingTV.Text = $"Bats: {proj.batting_order.order} ({proj.player.hand})";
                        // Any confirmed value above zero counts as confirmed and turns the text
                        // green; zero or less leaves it light gray.
                        if (proj.batting_order.confirmed > 0) {
                            //confirmed
                            battingTV.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.weather_green));
                            view.FindViewById<ImageView>(Resource.Id.batting_order_confirmed).Visibility = ViewStates.Visible;
                        } else {
                            battingTV.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.lhq_light_gray));
                        }
                    } else if (proj.vegas != null) {
                        //No lineup user
                        battingTV.Visibility = ViewStates.Gone;
                        vegasTV.Visibility = ViewStates.Visible;
                        vegasTV.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.lhq_light_gray));
                        // The line is read from the vegas dictionary by the key "line"; a missing
                        // key prints the type's default value after "Line: ".
                        vegasTV.Text = $"Line: {proj.vegas.GetValueOrDefault("line")}";
                    } else {
                        //No vegas line
                        vegasTV.Visibility = ViewStates.Gone;
                    }

                    // Weather is set up only on this sport id 2 path, which is the only place its
                    // layout is made visible.
                    SetupWeatherUi(proj, view);
                    break;
                case 3: //NBA
                case 4:
                case 5://NHL
                    break;
                case 6:   //Tennis
                    break;
            }

            return view;
        }

        /// <summary>
        /// Maps the weather color to an icon, tint and label by a case-insensitive substring test,
        /// checked in order red, orange, yellow, green. Because red is tested first, "Orange-Red"
        /// becomes red. An unmatched color, a null color or null weather all fall back to the sunny
        /// green look.
        /// </summary>
        void SetupWeatherUi(IProjection proj, View view) {
            view.FindViewById<LinearLayout>(Resource.Id.weather_layout).Visibility = ViewStates.Visible;

            ImageView weatherIv = view.FindViewById<ImageView>(Resource.Id.weather_icon);
            TextView weatherText = view.FindViewById<TextView>(Resource.Id.weather_text);
            if (proj.weather != null) {
                if (proj.weather.color != null) {
                    if (proj.weather.color.ToLower().Contains("red")) {
                        weatherIv.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.icn_stormy));
                        // Red and orange tints use PorterDuff Multiply, while yellow and green use
                        // the one-argument SetColorFilter, which applies Android's default mode
                        // for that overload.
                        weatherIv.SetColorFilter(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.weather_red), PorterDuff.Mode.Multiply);
                        weatherText.Text = "red";
                        weatherText.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.weather_red));
                    } else if (proj.weather.color.ToLower().Contains("orange")) {
                        weatherIv.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.icn_rainy));
                        weatherIv.SetColorFilter(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.weather_orange), PorterDuff.Mode.Multiply);
                        weatherText.Text = "orange";
                        weatherText.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.weather_orange));
                    } else if (proj.weather.color.ToLower().Contains("yellow")) {
                        weatherIv.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.icn_cloudy));
                        weatherIv.SetColorFilter(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.weather_yellow));
                        weatherText.Text = "yellow";
                        weatherText.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.weather_yellow));
                    } else if (proj.weather.color.ToLower().Contains("green")) {
                        weatherIv.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.icn_sunny));
                        weatherIv.SetColorFilter(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.weather_green));
                        weatherText.Text = "green";
                        weatherText.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.weather_green));
                    } else {
                        weatherIv.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.icn_sunny));
                        weatherIv.SetColorFilter(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.weather_green));
                        weatherText.Text = "green";
                        weatherText.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.weather_green));
                    }
                } else {
                    weatherIv.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.icn_sunny));
                    weatherIv.SetColorFilter(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.weather_green));
                    weatherText.Text = "green";
                    weatherText.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.weather_green));
                }
            } else {
                weatherIv.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.icn_sunny));
                weatherIv.SetColorFilter(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.weather_green));
                weatherText.Text = "green";
                weatherText.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.weather_green));
            }
        }

        /// <summary>
        /// The new list is stored by reference; NotifyDataSetChanged makes the attached list view
        /// call Count and GetView again with it.
        /// </summary>
        public void UpdateFilter(List<IProjection> items) {
            this.items = items;
            NotifyDataSetChanged();
        }
    }
}
