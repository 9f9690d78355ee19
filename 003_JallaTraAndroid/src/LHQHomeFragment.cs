/*
 * Start screen that restores the one-or-many builder choice from preferences and, once a user is
 * present, puts a site picker in one child container. Picking a site replaces the second container
 * with a sport picker built from that site's Id.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Microsoft.Maui.Storage;

namespace JallaTra.Android
{
    /// <summary>
    /// LineupHQ's start screen, where a login leads: the choice of builder (one lineup or many), of site, then of that site's sports.
    /// </summary>
    public class LHQHomeFragment : LHQStartFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_lhq_start, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var multiBuilder = view.FindViewById<CheckBox>(Resource.Id.multi_builder_check);
            // The chained assignment sets the static LHQManager flag and the checkbox from the
            // same stored value (false if none was ever saved), so both agree from the start.
            multiBuilder.Checked = LHQManager.isMultiBuilder = Preferences.Get(Constants.IS_MULTI_KEY, false);
            // Each toggle updates the static flag and saves it in one expression, so the next
            // launch restores the same choice.
            multiBuilder.CheckedChange += (sender, args) => Preferences.Set(Constants.IS_MULTI_KEY, LHQManager.isMultiBuilder = args.IsChecked);
            if (DataManager.Manager.thisUser != null)
            {
                loggedIn();
            }
        }

        public override void loggedIn()
        {
            var siteSelection = new SiteSelectionFragment();
            siteSelection.SiteSelected += site => ChildFragmentManager.BeginTransaction()
                .Replace(Resource.Id.sport_select_container, new LHQSportSelectFragment(site.Id)).Commit();
            ChildFragmentManager.BeginTransaction().Replace(Resource.Id.site_select_container, siteSelection).Commit();
        }
    }
}
