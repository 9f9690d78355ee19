// Stand-in for Android.Webkit of Mono.Android (Xamarin.Android platform is not available on Linux): a web view loads
// its URL through the network (the service stand-in), reads the page's title and calls its clients; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using AndroidStubs;

namespace Android.Webkit
{
    public enum LayerType
    {
        None = 0,
        Software = 1,
        Hardware = 2,
    }

    public class WebView : ViewGroup
    {
        static readonly HttpClient Http = new HttpClient();
        readonly List<string> history = new List<string>();
        int current = -1;
        WebViewClient client;
        WebChromeClient chromeClient;

        public WebView(Context context) : base(context) { }

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url => current >= 0 ? history[current] : null;

        public string Title { get; private set; }

        /// <summary>Raised when a loaded URL answers with a file attachment, as a browser does.</summary>
        public event EventHandler<DownloadEventArgs> Download;

        public void SetWebViewClient(WebViewClient client) => this.client = client;

        public void SetWebChromeClient(WebChromeClient client) => chromeClient = client;

        public void SetLayerType(LayerType layerType, Paint paint) { }

        /// <summary>The page's file input is tapped: the chrome client may open a chooser; what it answers is printed.</summary>
        internal void ChooseFile()
        {
            if (chromeClient == null || !chromeClient.OnShowFileChooser(this, new PageFileInput(), new PageFileChooserParams()))
            {
                Device.Require.Print("web: no file chooser");
            }
        }

        sealed class PageFileInput : Java.Lang.Object, IValueCallback
        {
            public void OnReceiveValue(Java.Lang.Object value) => Device.Require.Print("web: file input received " + (value?.ToString() ?? "null"));
        }

        sealed class PageFileChooserParams : WebChromeClient.FileChooserParams { }

        public bool CanGoBack() => current > 0;

        public bool CanGoForward() => current < history.Count - 1;

        public void GoBack() { if (CanGoBack()) Show(--current); }

        public void GoForward() { if (CanGoForward()) Show(++current); }

        public void Reload() { if (current >= 0) Show(current); }

        /// <summary>
        /// Does nothing here: a fetch already under way still finishes and calls the clients,
        /// whereas Android's WebView stops the load.
        /// </summary>
        public void StopLoading() { }

        public void LoadUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            history.RemoveRange(current + 1, history.Count - current - 1);
            history.Add(url);
            Show(current = history.Count - 1);
        }

        /// <summary>Fetches the page in the background; the clients hear start, progress, title and finish (or the error) on the UI loop.</summary>
        void Show(int index)
        {
            var url = history[index];
            var device = Device.Require;
            device.Print("web: " + url);
            client?.OnPageStarted(this, url, null);
            Task.Run(async () =>
            {
                try
                {
                    using var request = new HttpRequestMessage(HttpMethod.Get, url);
                    request.Headers.UserAgent.ParseAdd(Settings.UserAgentString);
                    using var response = await Http.SendAsync(request);
                    var disposition = response.Content.Headers.ContentDisposition;
                    if (disposition?.DispositionType == "attachment")
                    {
                        var args = new DownloadEventArgs(url, Settings.UserAgentString, disposition.ToString(),
                            response.Content.Headers.ContentType?.MediaType, response.Content.Headers.ContentLength ?? -1);
                        device.Post(() => Download?.Invoke(this, args));
                        return;
                    }
                    // A 4xx or 5xx status throws here and reaches the client as OnReceivedError;
                    // Android's WebView instead shows the server's page, reports the status
                    // through OnReceivedHttpError and still finishes the page.
                    response.EnsureSuccessStatusCode();
                    var html = await response.Content.ReadAsStringAsync();
                    var title = Regex.Match(html, "<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value;
                    device.Post(() =>
                    {
                        Title = title;
                        // Progress jumps straight to 100 once the page is read; Android also
                        // reports intermediate values while the page loads.
                        chromeClient?.OnProgressChanged(this, 100);
                        chromeClient?.OnReceivedTitle(this, title);
                        client?.OnPageFinished(this, url);
                    });
                }
                catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
                {
                    device.Post(() => client?.OnReceivedError(this, new WebResourceRequest(url), new WebResourceError(e.Message)));
                }
            });
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool AllowContentAccess { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool DatabaseEnabled { get; set; }
        public string DatabasePath { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 14) AppleWebKit/537.36 Mobile";

        public void SetAppCacheEnabled(bool flag) { }

        public void SetSupportZoom(bool support) { }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }

        public virtual void OnPageFinished(WebView view, string url) { }

        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }

        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebChromeClient : Java.Lang.Object
    {
        /// <summary>A page's file input asks for a file (the device's `upload` command).</summary>
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

        public abstract class FileChooserParams : Java.Lang.Object
        {
            /// <summary>The files a chooser's result names: its data Uri when it answered Ok, else null.</summary>
            public static Android.Net.Uri[] ParseResult(int resultCode, Intent intent) =>
                resultCode == (int)Android.App.Result.Ok && intent?.Data != null ? new[] { intent.Data } : null;
        }

        public virtual void OnProgressChanged(WebView view, int newProgress) { }

        public virtual void OnReceivedTitle(WebView view, string title) { }
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    sealed class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        public WebResourceRequest(string url) { Url = Android.Net.Uri.Parse(url); }

        public Android.Net.Uri Url { get; }
    }

    public class WebResourceError : Java.Lang.Object
    {
        internal WebResourceError(string description) { Description = description; }

        public string Description { get; }
    }

    public class DownloadEventArgs : EventArgs
    {
        public DownloadEventArgs(string url, string userAgent, string contentDisposition, string mimetype, long contentLength)
        {
            Url = url;
            UserAgent = userAgent;
            ContentDisposition = contentDisposition;
            Mimetype = mimetype;
            ContentLength = contentLength;
        }

        public string Url { get; }
        public string UserAgent { get; }
        public string ContentDisposition { get; }
        public string Mimetype { get; }
        public long ContentLength { get; }
    }

    /// <summary>The web views' cookies: none are kept here.</summary>
    public sealed class CookieManager : Java.Lang.Object
    {
        CookieManager() { }

        public static CookieManager Instance { get; } = new CookieManager();

        public string GetCookie(string url) => null;
    }

    public static class URLUtil
    {
        /// <summary>The attachment's filename, else the last segment of the URL's path.</summary>
        public static string GuessFileName(string url, string contentDisposition, string mimeType)
        {
            var named = Regex.Match(contentDisposition ?? "", "filename=\"?([^\";]+)\"?").Groups[1].Value;
            if (named.Length > 0)
            {
                return named;
            }
            var last = new Uri(url).Segments.LastOrDefault()?.Trim('/');
            // mimeType is ignored here, so no extension is added; Android's URLUtil appends one
            // derived from the mime type when the guessed name has none.
            return string.IsNullOrEmpty(last) ? "downloadfile.bin" : last;
        }
    }
}
