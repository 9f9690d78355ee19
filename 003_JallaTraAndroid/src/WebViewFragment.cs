/*
 * In-app browser fragment with back, forward and stop-or-refresh buttons and a progress bar placed
 * in the options menu. The URL comes from the constructor, is replaced by the URL_KEY argument in
 * OnCreate, and can be replaced again by the Url extra of the host activity's intent. HandleIntent
 * loads it once the view exists and again on each new intent. The chrome client's progress and
 * title events drive updateControls, which sets button states, icons and the progress bar.
 * File-chooser requests from the page open a system image picker, and OnActivityResult hands the
 * chosen files back.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Net.Http;
using AndroidX.Navigation;
using SharedQB;

namespace JallaTra.Android
{
    public class WebViewFragment : Fragment
    {
        public const string URL_KEY = "URL_KEY";

        /// <summary>
        /// Request codes for the two picker launches; OnActivityResult treats both alike.
        /// </summary>
        public static int OLD_FILE_CHOOSER_CALLED = 1;
        public static int FILE_CHOOSER_CALLED = 2;


        private WebView webView;
        private WebViewClient webViewClient;
        private WebChromeClient webChromeClient;

        private string url;

        private ProgressBar ProgressBar;
        private ImageButton BackButton;
        private ImageButton ForwardButton;
        private ImageButton StopRefreshButton;

        /// <summary>
        /// The page's pending file-chooser callback, kept from the picker launch until
        /// OnActivityResult answers it once.
        /// </summary>
        private IValueCallback uploadMessage;

        private const float enabledControlAlpha = 1.0f;
        private const float disabledControlAlpha = 0.25f;
        /// <summary>
        /// Progress below 100 counts as loading. progress starts at 100, so the controls show the
        /// idle state before any page reports progress.
        /// </summary>
        private bool isRequesting { get => progress < 100; }

        private int progress = 100;

        private static readonly IDictionary<string, string> __AdditionalHeaders = new Dictionary<string, string> { { "X-RG-Lineups-OS", "Android" }, { "X-RG-Lineups-Version", Application.Version.ToString() } };

        public WebViewFragment() : base() { }

        public WebViewFragment(string url = null) : this()
        {
            this.url = url;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Bundle.GetString gives null for a missing key, so Arguments without URL_KEY clear a
            // URL given to the constructor.
            if (Arguments != null)
            {
                this.url = Arguments.GetString(URL_KEY);
            }

            List<string> attrName = new List<string>();
            List<string> attrValue = new List<string>();

            attrName.Add("url");
            attrValue.Add(url);

            EventLogger.Logger.logEvent("web_view_loaded", attrName, attrValue);

        }

        public event JallaTra.Android.ReceivedTitle ReceivedTitle;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View result = inflater.Inflate(Resource.Layout.WebViewFragment, container, false);

            webView = result.FindViewById<WebView>(Resource.Id.web_view);
            webView.SetLayerType(LayerType.Hardware, null);

            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.SetAppCacheEnabled(false);
            webView.Settings.AllowContentAccess = true;
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.AllowFileAccess = false;
            webView.Settings.AllowFileAccessFromFileURLs = false;
            webView.Settings.AllowUniversalAccessFromFileURLs = false;

            webView.Settings.SetSupportZoom(true);
            // Lays the page out at its declared viewport width and zooms out so it fits the screen
            // when first shown.
            webView.Settings.UseWideViewPort = true;
            webView.Settings.LoadWithOverviewMode = true;

            webViewClient = new WebViewClient();
            webChromeClient = new WebChromeClient(new Action<IValueCallback, Java.Lang.String, Java.Lang.String>((uploadMsg, acceptType, capture) =>
           {
               // Stored first so OnActivityResult can answer it once the picker returns.
               uploadMessage = uploadMsg;
               // Below API 19 the older GET_CONTENT picker is used with request code 1. Newer
               // versions use OPEN_DOCUMENT, limited to openable documents, with code 2. Both pick
               // images only, whatever accept type the page asked for.
               if ((int)Build.VERSION.SdkInt < 19)
               {
                   Intent intent = new Intent("android.intent.action.GET_CONTENT");
                   intent.SetType("image/*");
                   StartActivityForResult(Intent.CreateChooser(intent, "File Chooser"), OLD_FILE_CHOOSER_CALLED);
               }
               else
               {
                   Intent intent = new Intent("android.intent.action.OPEN_DOCUMENT");
                   intent.AddCategory("android.intent.category.OPENABLE");
                   intent.SetType("image/*");
                   StartActivityForResult(Intent.CreateChooser(intent, "File Chooser"), FILE_CHOOSER_CALLED);
               }
           }));

            webView.SetWebViewClient(webViewClient);
            webView.SetWebChromeClient(webChromeClient);

            BackButton = result.FindViewById<ImageButton>(Resource.Id.back_button);
            ForwardButton = result.FindViewById<ImageButton>(Resource.Id.forward_button);
            StopRefreshButton = result.FindViewById<ImageButton>(Resource.Id.stop_refresh_button);

            // Runs after the chrome client and all three buttons are assigned, because it
            // subscribes to each of them.
            subscribeToEvents();

            return result;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // View and webView are both set by now, so the controls get their first real state.
            updateControls();
            Intent intent = Activity?.Intent;
            if (intent != null)
            {
                // The first page load normally happens here. A Url extra in the activity intent
                // replaces the argument URL; without one, the argument URL is loaded.
                HandleIntent(intent);
            }
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == FILE_CHOOSER_CALLED || requestCode == OLD_FILE_CHOOSER_CALLED)
            {
                // ParseResult gives null when the picker is cancelled, which still answers the
                // page's request. Clearing the field keeps a later result from reusing the
                // callback.
                uploadMessage?.OnReceiveValue(WebChromeClient.FileChooserParams.ParseResult(resultCode, data));
                uploadMessage = null;
            }
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            this.HasOptionsMenu = true; //In order for the menu to query the class
            // On first attach no view exists yet, so this stops at the check in updateControls.
            updateControls();
        }

        public override void OnDetach()
        {
            base.OnDetach();
            // Undoes subscribeToEvents through the same fields, so they must still refer to the
            // objects that were subscribed to.
            unsubscribeFromEvents();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            inflater.Inflate(Resource.Menu.web_view_fragment_menu, menu);

            LinearLayout progressMenuItemView = (LinearLayout)MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.progress_bar_menu_item));
            // A missing action view leaves ProgressBar null, and updateControls then skips it.
            ProgressBar = (ProgressBar)progressMenuItemView?.FindViewById(Resource.Id.progress_bar);

            updateControls();
        }

        public void HandleIntent(Intent intent)
        {
            ParseIntent(intent);
            // An intent without the Url extra keeps the current url, so that page is loaded again
            // whenever url is set.
            if (url != null)
            {
                loadUrl(url);
            }
        }

        public void ParseIntent(Intent intent)
        {
            if (intent == null)
            {
                return;
            }

            var extras = intent.Extras;

            if (extras != null && extras.ContainsKey(Constants.DataKeys.Intent.WebView.Url))
            {
                this.url = extras.GetString(Constants.DataKeys.Intent.WebView.Url);
            }
        }

        private void loadUrl(string url)
        {
            webView?.LoadUrl(url);
        }

        private void updateControls()
        {
            // Does nothing until the fragment has a view and a WebView; each control below is
            // handled only if it was found.
            if (base.View == null || webView == null) { return; }

            if (ProgressBar != null)
            {
                ProgressBar.Progress = progress;
                ProgressBar.Visibility = isRequesting ? ViewStates.Visible : ViewStates.Invisible;
            }
            if (BackButton != null)
            {
                bool enabled = webView.CanGoBack();
                BackButton.SetEnabled(enabled);
                // Disabled buttons are dimmed to alpha 0.25 instead of being hidden.
                BackButton.Alpha = enabled ? enabledControlAlpha : disabledControlAlpha;
            }
            if (ForwardButton != null)
            {
                bool enabled = webView.CanGoForward();
                ForwardButton.SetEnabled(enabled);
                ForwardButton.Alpha = enabled ? enabledControlAlpha : disabledControlAlpha;
            }
            if (StopRefreshButton != null)
            {
                Context context = webView.Context;
                // Cancel icon while loading and refresh icon when idle, matching the choice made
                // in OnStopRefreshButtonClick.
                int drawableId = isRequesting ? Resource.Drawable.ic_cancel_black_36dp : Resource.Drawable.ic_refresh_black_36dp;
                global::Android.Graphics.Drawables.Drawable drawable = ContextCompat.GetDrawable(context, drawableId);
                StopRefreshButton.SetImageDrawable(drawable);
            }
        }

        private void subscribeToEvents()
        {
            webChromeClient.ProgressChanged += OnProgressChanged;
            webChromeClient.ReceivedTitle += OnReceivedTitle;
            BackButton.Click += OnBackButtonClick;
            ForwardButton.Click += OnForwardButtonClick;
            StopRefreshButton.Click += OnStopRefreshButtonClick;
        }

        private void unsubscribeFromEvents()
        {
            webChromeClient.ProgressChanged -= OnProgressChanged;
            webChromeClient.ReceivedTitle -= OnReceivedTitle;
            BackButton.Click -= OnBackButtonClick;
            ForwardButton.Click -= OnForwardButtonClick;
            StopRefreshButton.Click -= OnStopRefreshButtonClick;
        }

        private void OnProgressChanged(WebView view, int newProgress)
        {
            // Reaching 100 ends the loading state, which hides the bar and switches the button to
            // refresh.
            this.progress = newProgress;
            updateControls();
        }

        private void OnReceivedTitle(WebView view, string title)
        {
            // Passes the title on to ReceivedTitle subscribers such as WebViewActivity, then
            // refreshes the back and forward state.
            ReceivedTitle?.Invoke(view, title);
            updateControls();
        }

        private void OnBackButtonClick(object sender, EventArgs e)
        {
            webView?.GoBack();
            updateControls();
        }

        private void OnForwardButtonClick(object sender, EventArgs e)
        {
            webView?.GoForward();
            updateControls();
        }

        private void OnStopRefreshButtonClick(object sender, EventArgs e)
        {
            // The one button stops a load in progress, or reloads the page once loading has
            // finished.
            if (isRequesting)
            {
                webView?.StopLoading();
            }
            else
            {
                webView?.Reload();
            }
            updateControls();
        }
    }
}
