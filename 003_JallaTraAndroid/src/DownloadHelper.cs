/*
 * Queues podcast audio downloads through the system DownloadManager and finds the files they
 * produce. DownloadPodcast builds a request from a feed item's Link and Title and enqueues it.
 * GetDownloadedFile turns a download id back into a java.io.File and, if that lookup fails, queues
 * the download again instead of reporting an error. IsFileDownloaded checks whether the file given
 * by GetPodcastFile exists on disk.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Android.Webkit;
using Java.IO;
using Java.Net;
using JallaTra.Core.Models;
using Uri = Android.Net.Uri;

namespace JallaTra.Android
{
    public class DownloadHelper
    {
        /// <summary>
        /// The transfer runs inside the system service, so this returns as soon as the request is
        /// queued.
        /// </summary>
        public static void DownloadPodcast(IFeedItem feedItem)
        {
            DownloadManager.Request request = BuildDownloadRequest(feedItem);
            DownloadManager downloadManager = (DownloadManager)global::Android.App.Application.Context.GetSystemService(Context.DownloadService);
            downloadManager.Enqueue(request);
        }

        /// <summary>
        /// Returns null when the file cannot be resolved, and in that case has already queued a new
        /// download for the same feed item. Callers must treat null as "not available yet", not as
        /// a permanent failure.
        /// </summary>
        public static File GetDownloadedFile(IFeedItem feedItem, long id)
        {
            DownloadManager downloadManager = (DownloadManager)global::Android.App.Application.Context.GetSystemService(Context.DownloadService);
            try
            {
                Uri myUri = downloadManager.GetUriForDownloadedFile(id);
                // Only the path part of the download URI is kept and wrapped as a java.io.File. If
                // the URI is null, reading its Path throws and the catch below starts a new
                // download.
                URI file = URI.Create(myUri.Path);
                return new File(file.Path);
            }
            catch (System.Exception)
            {
                DownloadPodcast(feedItem);
            }
            return null;
        }

        /// <summary>
        /// A null file from GetPodcastFile counts as not downloaded. Otherwise the result depends
        /// only on whether the file exists on disk.
        /// </summary>
        public static bool IsFileDownloaded(IFeedItem feedItem)
        {
            File newFile = GetPodcastFile(feedItem);
            if (newFile == null)
            {
                return false;
            }
            if (newFile.Exists())
            {
                Log.Debug("DownloadHelper", newFile.Path + " is a file");
                return true;
            }
            Log.Debug("DownloadHelper", newFile.Path + " is not a file");
            return false;
        }

        private static DownloadManager.Request BuildDownloadRequest(IFeedItem feedItem)
        {
            string podcastUrl = feedItem.Link;
            string title = feedItem.Title;
            Log.Debug("DownloadHelper", "podcast URl: " + podcastUrl);
            // Copies the WebView's cookies for this URL onto the request, so the server sees the
            // same session the in-app browser had.
            string cookie = CookieManager.Instance.GetCookie(podcastUrl);
            DownloadManager.Request request = new DownloadManager.Request(Uri.Parse(podcastUrl));
            // The download may use Wi-Fi or mobile data, appears in the Downloads app, and shows a
            // notification while it runs.
            request.SetAllowedNetworkTypes(DownloadNetwork.Wifi | DownloadNetwork.Mobile);
            request.SetMimeType("audio/mp3");
            request.AddRequestHeader("cookie", cookie);
            request.SetDescription("Downloading file...");
            request.SetTitle(title);
            request.AllowScanningByMediaScanner();
            request.SetVisibleInDownloadsUi(true);
            request.SetNotificationVisibility(DownloadVisibility.Visible);
            // Saves under the public Podcasts directory, with a file name that URLUtil derives
            // from the URL and the audio/mp3 type.
            request.SetDestinationInExternalPublicDir(global::Android.OS.Environment.DirectoryPodcasts, URLUtil.GuessFileName(podcastUrl, "podcast", "audio/mp3"));
            Log.Debug("DownloadHelper", "request has been built: " + request.ToString());
            return request;
        }

        public static File GetPodcastFile(IFeedItem feedItem)
        {
            return null;
        }
    }
}
