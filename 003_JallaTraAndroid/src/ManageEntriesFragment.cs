/*
 * Hosts a web page in a WebView, loading the URL passed to NewInstance, and sets the fragment's
 * toolbar as the activity's action bar. Downloads started by the page are handed to the system
 * DownloadManager only when their URL contains "/bulkentryedit", and the file is saved to the
 * public Downloads folder. Before Android M the download starts at once. From M on, both storage
 * permissions must already be granted; otherwise they are requested and the download is dropped,
 * and a granted result only asks the user to click again. A download-complete receiver is
 * registered in OnViewCreated and unregistered in OnDestroyView.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using SharedQB;
using ActionBarDrawerToggle = AndroidX.AppCompat.App.ActionBarDrawerToggle;
using Fragment = AndroidX.Fragment.App.Fragment;
using Android.Views;
using Android.Graphics;
using JallaTra.Android.BroadcastRecievers;

namespace JallaTra.Android
{
    public class ManageEntriesFragment : Fragment
    {
        /// <summary>
        /// NewInstance writes this argument key and OnCreate reads it.
        /// </summary>
        const string MANAGE_ENTRIES_URL = "MANAGE_ENTRIES_URL";
        /// <summary>
        /// This code lets OnRequestPermissionsResult recognize its own storage permission request.
        /// </summary>
        const int REQUEST_CODE = 1134;

        string mUrl;
        WebView mWebView;
        DownloadCompleteBroadcastReceiver broadcastReceiver;

        public static ManageEntriesFragment NewInstance(string url){
            ManageEntriesFragment fragment = new ManageEntriesFragment();
            Bundle args = new Bundle();
            args.PutString(MANAGE_ENTRIES_URL, url);
            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // mUrl stays null when there are no arguments, and that null is what LoadUrl later
            // receives.
            mUrl = Arguments?.GetString(MANAGE_ENTRIES_URL);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.ManageEntriesFragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // When the host is not an AppCompatActivity, the method stops here, so no WebView
            // setup or receiver registration happens.
            AppCompatActivity activity = Activity as AppCompatActivity;
            if(activity == null){
                return;
            }
            var toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetHomeButtonEnabled(true);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowTitleEnabled(false);

            mWebView = (WebView)view.FindViewById(Resource.Id.webview);
            mWebView.SetLayerType(LayerType.Hardware, null);
            // The page gets JavaScript and DOM storage, while every form of file-URL access is
            // turned off.
            mWebView.Settings.JavaScriptEnabled = true;
            mWebView.Settings.SetAppCacheEnabled(false);
            mWebView.Settings.AllowContentAccess = true;
            mWebView.Settings.DomStorageEnabled = true;
            mWebView.Settings.AllowFileAccess = false;
            mWebView.Settings.AllowFileAccessFromFileURLs = false;
            mWebView.Settings.AllowUniversalAccessFromFileURLs = false;
            mWebView.Settings.SetSupportZoom(true);
            mWebView.Settings.UseWideViewPort = true;
            mWebView.Settings.LoadWithOverviewMode = true;


            // The receiver is registered on the activity, and this must stay paired with the
            // unregister call in OnDestroyView.
            broadcastReceiver = new DownloadCompleteBroadcastReceiver();
            Activity.RegisterReceiver(broadcastReceiver, new IntentFilter(DownloadManager.ActionDownloadComplete));
            // A plain WebViewClient keeps link navigation inside this WebView instead of handing
            // it to another app.
            WebViewClient webviewClient = new WebViewClient();

            mWebView.Download += (sender, args) =>
            {
                Log.Debug(Class.SimpleName, "download event hit");
                Log.Debug(Class.SimpleName, args.Url);


                // Any other download the page triggers is ignored without feedback.
                if(!args.Url.Contains("/bulkentryedit")){
                    return;
                }
                // Runtime permissions start at API 23, and earlier versions grant them at install
                // time.
                if (global::Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.M)
                { // Don't have to request permission if so
                    DownloadFile(args);
                }
                else if(ContextCompat.CheckSelfPermission(Context, Manifest.Permission.WriteExternalStorage) == (int)Permission.Granted 
                        && ContextCompat.CheckSelfPermission(Context, Manifest.Permission.ReadExternalStorage) == (int)Permission.Granted){
                            DownloadFile(args);
                }else{
                    // Nothing is queued while permission is pending, so the user must start the
                    // download again.
                    ActivityCompat.RequestPermissions(Activity, new string[]{Manifest.Permission.WriteExternalStorage, Manifest.Permission.ReadExternalStorage},  REQUEST_CODE);
                }
            };
            mWebView.SetWebViewClient(webviewClient);
            mWebView.LoadUrl(mUrl);
		}

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (broadcastReceiver != null)
            {
                Activity.UnregisterReceiver(broadcastReceiver);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Only the first result is checked, and a grant just shows a prompt to retry.
            if(requestCode == REQUEST_CODE && permissions.Length > 0 && grantResults[0] == Permission.Granted){
                Toast.MakeText(Context, "Permission granted. Please click download again", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Copies the WebView's cookie for this URL and its user agent onto the request, so the
        /// server sees the same session as the page. The file name is guessed from the URL,
        /// Content-Disposition and MIME type, and the system service downloads it in the background
        /// with a visible notification.
        /// </summary>
        void DownloadFile(DownloadEventArgs args){

            DownloadManager.Request request = new DownloadManager.Request(global::Android.Net.Uri.Parse(args.Url));
            request.SetAllowedNetworkTypes(DownloadNetwork.Wifi | DownloadNetwork.Mobile);
            request.SetMimeType(args.Mimetype);
            var cookie = CookieManager.Instance.GetCookie(args.Url);
            request.AddRequestHeader("cookie", cookie);
            request.AddRequestHeader("User-Agent", args.UserAgent);
            request.SetDescription("Downloading file...");
            request.SetTitle("DK Entries");
            request.AllowScanningByMediaScanner();
            request.SetVisibleInDownloadsUi(true);
            request.SetNotificationVisibility(DownloadVisibility.Visible);
            request.SetDestinationInExternalPublicDir(global::Android.OS.Environment.DirectoryDownloads, URLUtil.GuessFileName(args.Url, args.ContentDisposition, args.Mimetype));
            DownloadManager dm = (DownloadManager)this.Activity.GetSystemService(Context.DownloadService);
            dm.Enqueue(request);
        }

    }
}
