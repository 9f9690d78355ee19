using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Navigation;
using Google.Android.Material.BottomNavigation;
using SharedParlayIQ;

namespace VelriDor.Android
{
    /// <summary>ParlayIQ's start: the home in the nav host, and the bottom navigation between home, bet slip and More.</summary>
    [Activity(Label = "@string/app_name", MainLauncher = true)]
    public class MainActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);

            var bottomNav = FindViewById<BottomNavigationView>(Resource.Id.bottom_nav);
            bottomNav.InflateMenu(Resource.Menu.bottom_nav_menu);
            bottomNav.ItemSelected += (sender, e) => Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(e.Item.ItemId);
        }
    }
}
