/*
 * Fills team rows for a list: the hashtag, a home or away marker, game time in local time, the
 * opponent, a selected or unselected checkmark, and a logo loaded with Glide. The constructor
 * marks every team selected and then reads the string set teamFilters from default shared
 * preferences. GetView recomputes each row's selection from that set as it draws, so a team whose
 * hashtag is in the set shows as unselected. RGActivity, at the end, is an abstract AppCompat
 * activity whose subclasses must supply a BillingManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JallaTra.Core.Models;
using JallaTra.Android;
using Android.App;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Bumptech.Glide;
using SharedQB;
namespace JallaTra.Android
{
    public class TeamsTableListAdapter : BaseAdapter<ProjectionTeam>
    {

        public Activity activity { get; set; }

        Activity context;
        public List<ProjectionTeam> list;

        public bool[] isSelected = { };
        public TeamsTableCellHolder[] cellArray = { };
        public List<Bitmap> imageList;
        public ICollection<String> mTeamsToRemoveFilter = new List<String>();
        public TeamsTableListAdapter(Activity _context, List<ProjectionTeam> _list)
        {
            context = _context;
            list = _list;

            imageList = new System.Collections.Generic.List<Bitmap>();
            // One flag per team in the list as it was passed in; GetView indexes it by row
            // position.
            isSelected = Enumerable.Repeat(true, list.Count).ToArray();

            // With no stored set the empty default list stays, so no team is filtered out.
            if (global::Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context).GetStringSet("teamFilters", null) != null)
            {
                mTeamsToRemoveFilter = global::Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context).GetStringSet("teamFilters", null);

                foreach (String str in mTeamsToRemoveFilter)
                {
                    Log.Debug(Class.SimpleName, "team filter: " + str);
                }

            }
        }
        public override int Count
        {
            get
            {
                return list.Count;
            }

        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override ProjectionTeam this[int index]
        {
            get
            {
                return list[index];
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView; // re-use an existing view, if one is available
            if (view == null)
            {
                // Inflated without a parent, so layout parameters on the cell's root element are
                // not applied.
                view = context.LayoutInflater.Inflate(Resource.Layout.TeamsListCell, null);
            }

            ProjectionTeam team = this[position];

            if (mTeamsToRemoveFilter.Contains(team.hashtag))
            {
                isSelected[position] = false;
            }
            else
            {
                isSelected[position] = true;
            }


            view.FindViewById<TextView>(Resource.Id.teamName).Text = team.hashtag;

            TextView versusView = view.FindViewById<TextView>(Resource.Id.versus);
            if (team.isHome)
                versusView.Text = "vs";
            else
                versusView.Text = "@";

            // ParseExact throws a FormatException for any other date layout. The value is taken as
            // UTC and shown in device time: a stored 18:30:00 appears as 2:30 PM on a device at
            // UTC-4.
            DateTime date = DateTime.ParseExact(team.date, "yyyy-MM-dd HH:mm:ss", null);
            date = DateTime.SpecifyKind(date, DateTimeKind.Utc);
            date = date.ToLocalTime();
            view.FindViewById<TextView>(Resource.Id.date).Text = date.ToString("h:mm tt");
            view.FindViewById<TextView>(Resource.Id.opponent).Text = team.opponent;

            ImageView iv = view.FindViewById<ImageView>(Resource.Id.checkmark);
            if (isSelected[position])
                iv.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.qb_icon_selected));
            else
                iv.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.qb_icon_unselected));


            ImageView logoView = view.FindViewById<ImageView>(Resource.Id.logo);
            // The logo path combines the preferred sport's lowercased hashtag with the team id, so
            // DataManager.Manager.PreferredSport must be set for every row drawn.
            string logoURL = "https://images.example/team_logos/" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/" + team.id.ToString() + ".png";

            // Glide ties the request to logoView and replaces any earlier request when the row is
            // reused.
            Glide.With(logoView.Context).Load(logoURL).Into(logoView);

            return view;

        }


    }
    public abstract class RGActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        public abstract JallaTra.Android.Billing.BillingManager GetBillingManager();

    }
}
