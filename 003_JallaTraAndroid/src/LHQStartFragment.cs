/*
 * Abstract base for start fragments; each subclass decides what happens through loggedIn.
 */
using Android.OS;
using Android.Widget;
using Android.Views;
using AndroidX.Navigation;
using Google.Android.Material.FloatingActionButton;
using AndroidX.ViewPager2.Widget;
using Android.Content;
using Android.App;
using AndroidX.Fragment.App;
namespace JallaTra.Android
{
    public abstract class LHQStartFragment : AndroidX.Fragment.App.Fragment
    {
        public abstract void loggedIn();
    }
}
