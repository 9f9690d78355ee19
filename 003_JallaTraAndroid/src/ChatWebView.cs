/*
 * Hosts a chat page in a WebView inside a fragment. The URL given to the constructor is replaced
 * in OnCreate by the CHAT_URL_KEY argument when there is one. OnCreateView then inflates the
 * layout, loads that URL, enables JavaScript, DOM storage and a database kept in a private app
 * directory, and attaches this namespace's WebViewClient. The WebChromeClient subclass below
 * forwards progress and title changes as events and passes file-chooser requests to a callback
 * given at construction.
 */
using System;
using Android.Content;
using Android.Net.Http;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Webkit;
using AndroidX.Fragment.App;
using SharedQB;

namespace JallaTra.Android
{
    public class ChatWebView : Fragment
    {
        string thisurl = "";

        private WebView webView;
        private WebViewClient webViewClient;
        private WebChromeClient webChromeClient;
        public ChatWebView(string url) {
            thisurl = url;
        }

        /// <summary>for the navigation graph (a deep link): the chat's URL comes in CHAT_URL_KEY.</summary>
        public const string CHAT_URL_KEY = "CHAT_URL_KEY";

        /// <summary>
        /// Used when the system recreates the fragment; the URL then has to come from Arguments in
        /// OnCreate.
        /// </summary>
        public ChatWebView() : this(null) { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A missing Arguments bundle or key keeps the URL passed to the constructor.
            thisurl = Arguments?.GetString(CHAT_URL_KEY) ?? thisurl;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View result = inflater.Inflate(Resource.Layout.ChatWebView, container, false);
            webView = (WebView)result.FindViewById(Resource.Id.webview);

            webView.LoadUrl(thisurl);

            webView.SetLayerType(LayerType.Hardware, null);

            webView.Settings.JavaScriptEnabled = true;                      // for javascript
            WebSettings s = webView.Settings;
            s.JavaScriptEnabled = true;
            s.DatabaseEnabled = true;
            s.DomStorageEnabled = true;
            // GetDir opens the app's private directory named database, creating it if needed, and
            // its path becomes the WebView's database location.
            string databasePath = global::Android.App.Application.Context.GetDir("database", FileCreationMode.Private).Path;
            s.DatabasePath = databasePath;
            // Resolves to the WebViewClient declared in this namespace, so its premium-link
            // handling also applies to chat pages.
            webViewClient = new WebViewClient();
            webView.SetWebViewClient(webViewClient);

            return result;
        }
    }

    public class WebChromeClient : global::Android.Webkit.WebChromeClient
    {
        private Action<IValueCallback, Java.Lang.String, Java.Lang.String> callback;


        string mUploadMessage;

        public WebChromeClient(Action<IValueCallback, Java.Lang.String, Java.Lang.String> callback)
        {
            this.callback = callback;
        }

        public override void OnProgressChanged(global::Android.Webkit.WebView view, int newProgress)
        {
            base.OnProgressChanged(view, newProgress);

            ProgressChanged?.Invoke(view, newProgress);
        }

        /// <summary>
        /// Returning true tells the WebView that the callback now owns filePathCallback and will
        /// answer it. If the callback throws, the error is logged and false hands the request back
        /// to the WebView's default handling. Both string arguments are passed as null.
        /// </summary>
        public override bool OnShowFileChooser(global::Android.Webkit.WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
        {
            try
            {
                callback.Invoke(filePathCallback, null, null);
            }
            catch (Exception e)
            {
                EventLogger.Logger.logEvent(Logging.GetStackTrace(e, Class.SimpleName), null, null);
                return false;
            }
            return true;
        }

        public override void OnReceivedTitle(global::Android.Webkit.WebView view, string title)
        {
            base.OnReceivedTitle(view, title);

            ReceivedTitle?.Invoke(view, title);
        }

        public event ProgressChanged ProgressChanged;
        public event ReceivedTitle ReceivedTitle;
    }
}
