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
    public enum BuildVersionCodes
    {
        M = 23,
        UpsideDownCake = 34,
    }

    /// <summary>The device: Android 14 (API 34, the manifest's target).</summary>
    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }

    public sealed class ParcelFileDescriptor : Java.Lang.Object
    {
        internal ParcelFileDescriptor(Java.IO.FileDescriptor fd) { FileDescriptor = fd; }

        public Java.IO.FileDescriptor FileDescriptor { get; }
    }

    public class TransactionTooLargeException : Java.Lang.RuntimeException
    {
    }

    /// <summary>The device's shared folders (external storage).</summary>
    public static class Environment
    {
        public static string DirectoryDownloads => "Download";
        public static string DirectoryPodcasts => "Podcasts";
    }
}
