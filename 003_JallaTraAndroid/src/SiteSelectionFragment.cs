/*
 * Puts a site spinner into the host's options menu and records the user's choice. OnAttach builds
 * the adapter and asks to take part in the menu. OnCreateOptionsMenu inflates the menu, takes the
 * spinner from the menu item's action view, binds it to the adapter and preselects the stored
 * current position. Each selection is stored as DataManager.Manager.PreferredSite and then raises
 * SiteSelected.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using SharedQB;

namespace JallaTra.Android
{
    public class SiteSelectionFragment : Fragment, AdapterView.IOnItemSelectedListener
    {
        private Spinner SiteSpinner;

        private SiteListAdapter SiteListAdapter;

        public event SiteSelected SiteSelected;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            // Built at attach time so the adapter exists before the menu is created.
            SiteListAdapter = new SiteListAdapter(this.Activity, Resource.Layout.SiteListMenuItem);
            this.HasOptionsMenu = true; //In order for the menu to query the class
        }

        public override void OnDetach()
        {
            base.HasOptionsMenu = false; //In order for the menu to query the class
            base.OnDetach();
        }
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            inflater.Inflate(Resource.Menu.site_selection_menu, menu);

            var conMenuItem = menu.FindItem(Resource.Id.site_select_spinner_menu_item);
            SiteSpinner = (Spinner)MenuItemCompat.GetActionView(conMenuItem);
            // Without an action view the menu still shows, but no adapter or listener is attached.
            if (SiteSpinner != null)
            {
                SiteSpinner.OnItemSelectedListener = this;
                SiteSpinner.Adapter = SiteListAdapter;
                // Android spinners usually report this initial selection through OnItemSelected as
                // well, which writes PreferredSite again.
                SiteSpinner.SetSelection(DataManager.Manager.CurrentPlayerSitePosition);
            }
        }

        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
            Core.Models.ISite site = SiteListAdapter.GetModelObject(position);
            OnSiteSelected(site);
        }

        public void OnNothingSelected(AdapterView parent)
        {
        }

        private void OnSiteSelected(Core.Models.ISite site)
        {
            if (DataManager.Manager != null)
            {
                DataManager.Manager.PreferredSite = site;
            }
            // Subscribers are notified even when DataManager.Manager is null and nothing was
            // stored.
            SiteSelected?.Invoke(site);
        }
    }
}
