/*
 * Reports page starts, page finishes and errors from the WebView as events. When a starting URL
 * contains the premium path, it logs an event and navigates to the sales fragment with the
 * preferred sport id under SPORT_ID_KEY instead of raising PageStarted.
 */
using System;
using Android.Graphics;
using Android.Net.Http;
using Android.OS;
using Android.Webkit;
using AndroidX.Navigation;
using SharedQB;

namespace JallaTra.Android
{
    public class WebViewClient : global::Android.Webkit.WebViewClient
    {
        public event PageStarted PageStarted;
        public event PageFinished PageFinished;
        public event ReceivedError ReceivedError;

        public override void OnPageStarted(global::Android.Webkit.WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);

            if (url.Contains("https://jallatra.com/premium/"))
            {
                EventLogger.Logger.logEvent("native_post_page_teaser_clicked", null, null);
                try
                {
                    NavController nc = Navigation.FindNavController(view);
                    Bundle b = new Bundle();
                    // The sport id is narrowed to int. The catch below handles only
                    // IllegalStateException, so a missing PreferredSport is not caught there.
                    b.PutInt("SPORT_ID_KEY", (int)DataManager.Manager.PreferredSport.Id);
                    nc.Navigate(Resource.Id.lhqSalesFragment, b);
                }
                catch (Java.Lang.IllegalStateException)
                {
                    // FindNavController throws IllegalStateException when, for example, the
                    // WebView has no navigation host; the start is then reported as an ordinary
                    // page.
                    PageStarted?.Invoke(view, url, favicon);
                }
            }
            else
            {
                PageStarted?.Invoke(view, url, favicon);
            }
        }

        public override void OnPageFinished(global::Android.Webkit.WebView view, string url)
        {
            base.OnPageFinished(view, url);

            PageFinished?.Invoke(view, url);
        }

        public override void OnReceivedError(global::Android.Webkit.WebView view, IWebResourceRequest request, WebResourceError error)
        {
            base.OnReceivedError(view, request, error);

            ReceivedError?.Invoke(view, request, error);
        }
    }
}
