/*
 * Portrait-only activity that shows the WebViewFragment from its layout, copies page titles into
 * the action bar, reports its screen name on resume and passes each new intent to the fragment to
 * load.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using SharedQB;

namespace JallaTra.Android
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class WebViewActivity : AppCompatActivity
    {
        private WebViewFragment _WebViewFragment = null;

        protected override void OnCreate(Bundle bundle)
        {
            // Turn on the progress bar
            SupportRequestWindowFeature((int)WindowFeatures.IndeterminateProgress);

            base.OnCreate(bundle);

            // Set our view from the "main" layout resource
            this.SetContentView(Resource.Layout.WebViewActivity);

            AndroidX.AppCompat.App.ActionBar actionBar = this.SupportActionBar;

            _WebViewFragment = (WebViewFragment)this.SupportFragmentManager.FindFragmentById(Resource.Id.web_view_fragment);
            // actionBar is read once at creation; if the theme has no action bar, titles are
            // dropped.
            _WebViewFragment.ReceivedTitle += delegate (global::Android.Webkit.WebView view, string title)
            {
                if (actionBar != null)
                {
                    actionBar.Title = title;
                }
            };
        }
        protected override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(this, "WebViewPage");
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Lets an activity that is already running load the URL carried by a new intent.
            _WebViewFragment.HandleIntent(intent);
        }
    }
}
