using System;
using Android.Runtime;

namespace JallaTra.Android
{
    [global::Android.App.Application]
    public class Application : global::Android.App.Application
    {
        public Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// the app's version, from the versionName of its manifest.
        /// </summary>
        public static Version Version
        {
            get { return Version.Parse(Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionName); }
        }
    }
}
