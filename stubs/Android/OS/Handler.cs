// Stand-in for Android.OS.Handler and Looper of Mono.Android (Xamarin.Android platform is not available on Linux).
using System;

namespace Android.OS
{
    /// <summary>The main looper is the device's one UI loop.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        Looper() { }

        public static Looper MainLooper { get; } = new Looper();
    }

    public class Handler : Java.Lang.Object
    {
        public Handler(Looper looper) { }

        /// <summary>Runs the action on the UI loop, after the work queued before it.</summary>
        public bool Post(Action action)
        {
            AndroidStubs.Device.Require.Post(action);
            return true;
        }
    }
}

namespace Android.OS
{
    /// <summary>The device's shared folders (external storage).</summary>
    public static class Environment
    {
        public static string DirectoryDownloads => "Download";
        public static string DirectoryPodcasts => "Podcasts";
    }
}
