/*
 * Fragment that shows a contest page in a JavaScript-enabled WebView, taking the page address from
 * its arguments under CONTEST_URL_KEY and logging the screen name on resume.
 */
using Android.Webkit;
using AndroidX.Fragment.App;
using AndroidX.Navigation;
using Google.Android.Material.BottomNavigation;
using System.Text;
using SharedQB;

namespace JallaTra.Android
{
    public class LHQContestWebview : Fragment
    {
        public const string CONTEST_URL_KEY = "CONTEST_URL_KEY";

        WebView web_view;
        string contest_url;
        public override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (this.Arguments != null)
            {
                // Arguments must be set before the fragment is created; without them contest_url
                // stays null.
                contest_url = Arguments.GetString(CONTEST_URL_KEY);
            }
        }

        public class ContestWebViewClient : WebViewClient
        {
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                // Loads each followed link in this same WebView rather than in an external
                // browser.
                view.LoadUrl(url);

                return false;

            }
        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ContestWebView, container, false);

            web_view = view.FindViewById<WebView>(Resource.Id.webview);

            web_view.Settings.JavaScriptEnabled = true;
            web_view.SetWebViewClient(new ContestWebViewClient());
            // Runs after OnCreate, so contest_url has already been read from the arguments.
            web_view.LoadUrl(contest_url);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Records this screen under a fixed name for analytics.
            EventLogger.Logger.setCurrentScreen(this.Activity, "LHQFDContestPage");
            
        }


    }
}
