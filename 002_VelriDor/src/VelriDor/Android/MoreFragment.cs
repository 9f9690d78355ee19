/*
 * Builds the More screen, a list of links to the privacy policy, support, login or logout,
 * account, notification settings, favorite books and responsible gaming pages. Most links check
 * the app's package name: one package swaps fragments into content_frame on the back stack, and
 * every other package navigates through the Navigation graph. The login row stays current through
 * the activity-scoped MainViewModel. OnResume posts the user and starts observing, OnPause stops
 * observing, and each LiveData change calls OnChanged, which redraws the login row.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using Google.Android.Material.BottomNavigation;
using JallaTra.Core.Models;
using VelriDor.Android.Classes.UI.WebView;
using VelriDor.Android.DataLib;
using VelriDor.Android.Models;
using SharedParlayIQ;
using Activity = Android.App.Activity;
using Class = Java.Lang.Class;
using Fragment = AndroidX.Fragment.App.Fragment;
using Keys = JallaTra.Core.Models.Keys;

namespace VelriDor.Android
{
    /// <summary>
    /// Acts as its own LiveData observer. Registration happens in OnResume and ends in OnPause, so
    /// OnChanged only fires while the fragment is resumed.
    /// </summary>
    public class MoreFragment : Fragment, IObserver
    {
        private MainViewModel mainViewModel;
        private ImageView loginIcon;
        private TextView loginLabel;
        private BottomNavigationView bottomNavigationView;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The provider is scoped to the activity, so every fragment in the same activity that
            // asks for MainViewModel gets this one instance and its userLiveData.
            mainViewModel = (MainViewModel)new ViewModelProvider(RequireActivity()).Get(Class.FromType(typeof(MainViewModel)));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_more, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The bottom bar belongs to the activity layout, not this fragment's view, so it is
            // looked up on the activity. OnResume null-checks it in case that layout has no such
            // view.
            bottomNavigationView = Activity.FindViewById<BottomNavigationView>(Resource.Id.bottom_nav);

            view.FindViewById<TextView>(Resource.Id.privacy_policy).Click += (sender, args) => {
                Bundle bundle = new Bundle();
                bundle.PutString("URL_KEY", "https://velridor.com/");
                bundle.PutBoolean("PRIVACY_KEY", true);

                // One package hosts screens in a plain content_frame, not a NavHost, so a
                // WebViewFragment is created by hand and given the same bundle the nav destination
                // would receive. The back stack entry lets Back return here.
                if (Context.PackageName.Equals("com.velridor.parlayiq_fd"))
                {
                    var fragment = new WebViewFragment();
                    fragment.Arguments = bundle;

                    Activity.SupportFragmentManager.BeginTransaction()
                        .Replace(Resource.Id.content_frame, fragment)
                        .AddToBackStack(null)
                        .Commit();
                }
                else
                {
                    Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment)
                    .Navigate(Resource.Id.webviewFragment, bundle);
                }
            };

            // Support link: the same two-way routing as the privacy link, but without the
            // PRIVACY_KEY flag.
            view.FindViewById<TextView>(Resource.Id.support_feedback).Click += (sender, args) => {
                Bundle bundle = new Bundle();
                bundle.PutString("URL_KEY", "https://velridor.zendesk.com/hc/en-us/requests/new");
                if (Context.PackageName.Equals("com.velridor.parlayiq_fd"))
                {
                    var fragment = new WebViewFragment();
                    fragment.Arguments = bundle;

                    Activity.SupportFragmentManager.BeginTransaction()
                        .Replace(Resource.Id.content_frame, fragment)
                        .AddToBackStack(null)
                        .Commit();
                }
                else
                {
                    Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment)
                    .Navigate(Resource.Id.webviewFragment, bundle);
                }
            };

            loginIcon = view.FindViewById<ImageView>(Resource.Id.login_image);
            loginLabel = view.FindViewById<TextView>(Resource.Id.login_label);
            // The current user is cleared before navigating, so this one label logs out a
            // signed-in user and sends both signed-in and signed-out users to the login screen.
            // SetLoginUI switches the wording between "Login" and "Logout".
            loginLabel.Click += (sender, args) => {
                DataManager.Manager.thisUser = null;
                if (Context.PackageName.Equals("com.velridor.parlayiq_fd"))
                {
                    Activity.SupportFragmentManager.BeginTransaction()
                        .Replace(Resource.Id.content_frame, new LoginFragment())
                        .AddToBackStack(null)
                        .Commit();
                }
                else
                {
                    Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment)
                    .Navigate(Resource.Id.loginFragment);
                }
            };
            var myAccount = view.FindViewById<TextView>(Resource.Id.my_account);

            // The optional rows are null-checked because a layout without them returns null from
            // FindViewById, and wiring a click on null would throw.
            if (myAccount != null)
                myAccount.Click += (sender, args) => {
                    // Guests get the login/register dialog in place of the account page, and the
                    // click ends there.
                    if (DataManager.Manager.thisUser == null)
                    {
                        ShowLoginDialog();
                        return;
                    }
                    Navigation.FindNavController(view)
                        .Navigate(Resource.Id.myAccountFragment);
                };
            var notifs = view.FindViewById<TextView>(Resource.Id.notification_settings_label);
            if (notifs != null)
                notifs.Click += (sender, args) => {
                    Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment)
                        .Navigate(Resource.Id.notificationSettingsFragment);
                };

            var books = view.FindViewById<TextView>(Resource.Id.favorite_books_label);
            if (books != null)
                books.Click += (sender, args) => {
                    Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment)
                        .Navigate(Resource.Id.favoriteBooksFragment);
                };

            var responsibleGaming = view.FindViewById<TextView>(Resource.Id.responsible_gaming_label);
            // This link has no package-name branch and always uses the Navigation graph.
            if (responsibleGaming != null)
                responsibleGaming.Click += (sender, args) => {
                    Bundle bundle = new Bundle();
                    bundle.PutString("URL_KEY", "https://responsiblegambling.org/");
                    Navigation.FindNavController(view)
                        .Navigate(Resource.Id.webviewFragment, bundle);
                };

        }

        public override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(Activity, "more_fragment");
            if (bottomNavigationView != null)
                bottomNavigationView.Visibility = ViewStates.Visible;
            // SetUser uses PostValue, which hands the value to the main thread later. SetLoginUI
            // is also called directly, so the row is correct at once rather than only after the
            // posted update arrives.
            mainViewModel.SetUser();
            mainViewModel.userLiveData.Observe(this, this);
            SetLoginUI();
        }

        public override void OnPause()
        {
            base.OnPause();
            mainViewModel.userLiveData.RemoveObserver(this);
        }

        private void SetLoginUI()
        {
            // The null-conditional means a missing DataManager.Manager is also shown as logged
            // out.
            if (DataManager.Manager?.thisUser == null)
            {
                loginLabel.Text = "Login";
                loginIcon.SetImageResource(Resource.Drawable.ic_lb_lock);
                return;
            }

            loginLabel.Text = "Logout";
            loginIcon.SetImageResource(Resource.Drawable.ic_lb_unlock);
        }

        private void ShowLoginDialog()
        {
            // Both dialog buttons navigate through the Navigation graph, whatever the package.
            // Login opens loginFragment, and Register opens registerFragment.
            Activity.RunOnUiThread(() => {
                AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                builder.SetMessage("Login to set preferences");
                builder.SetCancelable(true);
                builder.SetPositiveButton("Login", delegate (object sender, DialogClickEventArgs args) {
                    Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment)
                        .Navigate(Resource.Id.loginFragment);
                });
                builder.SetNegativeButton("Register", delegate (object sender, DialogClickEventArgs args) {
                    Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment)
                        .Navigate(Resource.Id.registerFragment);
                });
                builder.Show();
            });

        }

        /// <summary>
        /// The posted value is not read. The login state is taken again from DataManager, so any
        /// change notification just redraws the row.
        /// </summary>
        public void OnChanged(Java.Lang.Object p0)
        {
            SetLoginUI();
        }
    }
}
