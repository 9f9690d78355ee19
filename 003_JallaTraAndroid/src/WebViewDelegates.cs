using Android.Graphics;
using Android.Webkit;

namespace JallaTra.Android
{
    // What the app's web view clients tell their owners (WebViewClient, WebChromeClient, WebViewFragment).
    public delegate void PageStarted(WebView view, string url, Bitmap favicon);

    public delegate void PageFinished(WebView view, string url);

    public delegate void ReceivedError(WebView view, IWebResourceRequest request, WebResourceError error);

    public delegate void ReceivedTitle(WebView view, string title);

    public delegate void ProgressChanged(WebView view, int newProgress);
}
