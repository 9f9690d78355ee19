// Stand-in for Android.Content.Context and friends of Mono.Android (Xamarin.Android platform is not available on Linux).
using System;
using Android.Content.PM;
using Android.Content.Res;
using Android.Views.InputMethods;
using AndroidStubs;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string DownloadService = "download";

        public virtual Resources Resources => Device.Require.ResourcesObject;

        public virtual string PackageName => Device.Require.PackageName;

        public virtual PackageManager PackageManager => Device.Require.PackageManagerObject;

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>The app's cache folder (app_cache in its data folder).</summary>
        public Java.IO.File CacheDir => GetDir("cache", FileCreationMode.Private);

        /// <summary>A folder of the app's data folder ("app_NAME").</summary>
        public Java.IO.File GetDir(string name, FileCreationMode mode)
        {
            var path = System.IO.Path.Combine(Device.Require.DataDir, "app_" + name);
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        /// <summary>
        /// Only the input method and download services exist here; any other name gives null.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) =>
            name == InputMethodService ? InputMethodManager.Instance : name == DownloadService ? Android.App.DownloadManager.Service : null;

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Device.Require.Receivers.Add((receiver, filter));
            return null;
        }

        /// <summary>
        /// A receiver that is not registered is ignored, where Android throws
        /// IllegalArgumentException.
        /// </summary>
        public void UnregisterReceiver(BroadcastReceiver receiver) => Device.Require.Receivers.RemoveAll(r => r.Item1 == receiver);

        /// <summary>An intent naming an activity starts it; any other intent is printed by the device.</summary>
        public virtual void StartActivity(Intent intent) => Device.Require.StartActivity(this, intent);
    }

    public class ContextWrapper : Context
    {
    }

    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnShowListener
    {
        void OnShow(IDialogInterface dialog);
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    public interface IDialogInterfaceOnDismissListener
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }

        public int Which { get; }
    }
}
