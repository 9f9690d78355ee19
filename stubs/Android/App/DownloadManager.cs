// Stand-in for Android.App.DownloadManager of Mono.Android (Xamarin.Android platform is not available on Linux): a
// request is fetched through the network (the service stand-in) into the device's Download folder, then the app hears
// DOWNLOAD_COMPLETE through its registered receivers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using AndroidStubs;

namespace Android.App
{
    [Flags]
    public enum DownloadNetwork
    {
        Mobile = 1,
        Wifi = 2,
    }

    public enum DownloadVisibility
    {
        Visible = 0,
        VisibleNotifyCompleted = 1,
        Hidden = 2,
    }

    public class DownloadManager : Java.Lang.Object
    {
        public const string ActionDownloadComplete = "android.intent.action.DOWNLOAD_COMPLETE";
        public const string ExtraDownloadId = "extra_download_id";

        static readonly HttpClient Http = new HttpClient();
        static readonly DownloadManager Instance = new DownloadManager();
        static long lastId;
        readonly Dictionary<long, string> files = new Dictionary<long, string>();

        DownloadManager() { }

        public static DownloadManager FromContext(Context context) => Instance;

        internal static DownloadManager Service => Instance;

        public long Enqueue(Request request)
        {
            long id = Interlocked.Increment(ref lastId);
            var device = Device.Require;
            var path = Path.Combine(device.DataDir, request.Folder, request.FileName);
            device.Print("download: " + request.Uri + " -> " + request.Folder + "/" + request.FileName);
            // The fetch runs on a pool task and the broadcast comes only after it succeeds. A
            // network failure throws inside the task, so no DOWNLOAD_COMPLETE arrives and the id
            // never gets a file. The HTTP status is not checked, so any response body is saved.
            Task.Run(async () =>
            {
                using var message = new HttpRequestMessage(HttpMethod.Get, request.Uri.ToString());
                foreach (var header in request.Headers)
                {
                    message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                using var response = await Http.SendAsync(message);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, await response.Content.ReadAsByteArrayAsync());
                lock (files)
                {
                    files[id] = path;
                }
                var done = new Intent(ActionDownloadComplete);
                done.PutExtra(ExtraDownloadId, id);
                device.Post(() => device.SendBroadcast(done));
            });
            return id;
        }

        string FileOf(long id)
        {
            lock (files)
            {
                return files.TryGetValue(id, out var path) ? path : throw new Java.IO.FileNotFoundException("No file for download " + id);
            }
        }

        public OS.ParcelFileDescriptor OpenDownloadedFile(long id) => new OS.ParcelFileDescriptor(new Java.IO.FileDescriptor(FileOf(id)));

        /// <summary>
        /// An unknown or unfinished id throws here, where Android returns null.
        /// </summary>
        public Android.Net.Uri GetUriForDownloadedFile(long id) => Android.Net.Uri.Parse("file://" + FileOf(id));

        public class Request : Java.Lang.Object
        {
            internal readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
            internal string Folder = "Download";
            internal string FileName;

            public Request(Android.Net.Uri uri)
            {
                Uri = uri;
                FileName = Webkit.URLUtil.GuessFileName(uri.ToString(), null, null);
            }

            internal Android.Net.Uri Uri { get; }

            /// <summary>
            /// These options are accepted and ignored: no network limit, MIME type, title or
            /// notification applies.
            /// </summary>
            public Request SetAllowedNetworkTypes(DownloadNetwork flags) => this;
            public Request SetMimeType(string mimeType) => this;
            public Request SetDescription(string description) => this;
            public Request SetTitle(string title) => this;
            public void AllowScanningByMediaScanner() { }
            public Request SetVisibleInDownloadsUi(bool isVisible) => this;
            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;

            public Request AddRequestHeader(string header, string value)
            {
                if (value != null)
                {
                    Headers[header] = value;
                }
                return this;
            }

            public Request SetDestinationInExternalPublicDir(string dirType, string subPath)
            {
                Folder = dirType;
                FileName = subPath;
                return this;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }

        public string[] Actions { get; }
    }
}
