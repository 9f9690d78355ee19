// Stand-in for Android.Content.PM of Mono.Android (Xamarin.Android platform is not available on Linux).
using System;
using AndroidStubs;

namespace Android.Content.PM
{
    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        Signatures = 64,
        MetaData = 128,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        FullSensor = 10,
        Locked = 14,
    }

    [Flags]
    public enum ConfigChanges
    {
        Locale = 4,
        Keyboard = 16,
        KeyboardHidden = 32,
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
        Density = 4096,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public class PackageInfo : Java.Lang.Object
    {
        internal PackageInfo() { }

        public string VersionName { get; internal set; }
    }

    /// <summary>Knows the one installed app: its package and version come from its AndroidManifest.xml.</summary>
    public class PackageManager : Java.Lang.Object
    {
        internal PackageManager() { }

        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var device = Device.Require;
            if (packageName != device.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }
            // The flags are ignored, so activities, signatures or metadata asked for are not
            // filled in.
            return new PackageInfo { VersionName = device.Resources.VersionName };
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException() { }
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}
