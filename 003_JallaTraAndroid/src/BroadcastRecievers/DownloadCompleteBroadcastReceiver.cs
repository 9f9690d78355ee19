/*
 * Listens for the system download-complete broadcast and reads the finished download as text, line
 * by line. It then hands the joined text to LHQManager.Manager.parseDKEntries on a background
 * task. The receiver is declared with Exported set to false.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Util;

using Java.IO;
using Java.Lang;

using OS = Android.OS;

namespace JallaTra.Android.BroadcastRecievers
{

    [BroadcastReceiver(Exported = false)]
    [IntentFilter(new string[] { "android.intent.action.DOWNLOAD_COMPLETE" })]
    public class DownloadCompleteBroadcastReceiver : BroadcastReceiver
    {

        public override void OnReceive(Context context, Intent intent)
        {
            Log.Debug(Class.SimpleName, "Got here");
            var action = intent.Action;
            var downloader = DownloadManager.FromContext(context);
            if ("android.intent.action.DOWNLOAD_COMPLETE".Equals(action))
            {
                // -1 is the fallback when the intent carries no download id, and that case returns
                // before anything is opened.
                long downloadId = intent.GetLongExtra(DownloadManager.ExtraDownloadId, -1);
                if (downloadId == -1)
                {
                    return;
                }
                // OpenDownloadedFile gives a file descriptor for this download id, and the reader
                // wraps it to read the download as text.
                BufferedReader reader = new BufferedReader(new FileReader(downloader.OpenDownloadedFile(downloadId).FileDescriptor));
                var sb = new StringBuilder();
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        sb.Append(line);
                        // ReadLine strips line endings, so a newline is appended after each line
                        // to keep the original line structure in the text that gets parsed.
                        sb.Append("\n");
                        Log.Debug(Class.SimpleName, "input stream: " + sb.ToString());
                    }
                }
                catch (System.IO.IOException e)
                {
                    EventLogger.Logger.logEvent(Logging.GetStackTrace(e, Class.SimpleName));
                }
                finally
                {
                    try
                    {
                        // The parse runs off the receiver's thread. The lambda captures sb, so it
                        // parses whatever was read, including partial text when an IOException cut
                        // reading short.
                        Task.Run(() =>
                        {
                            LHQManager.Manager.parseDKEntries(sb.ToString());
                        });
                        reader.Close();
                    }
                    catch (System.IO.IOException e)
                    {
                        EventLogger.Logger.logEvent(Logging.GetStackTrace(e, Class.SimpleName));
                    }
                }
            }
        }
    }
}
