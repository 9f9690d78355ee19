// Stand-in for Android.App.Application and the manifest attributes of Mono.Android (Xamarin.Android platform is not available on Linux).
using System;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        /// <summary>
        /// Null until SetContext is called, whereas Xamarin gives the running app's context.
        /// </summary>
        static Android.Content.Context context;

        public Application() { }

        /// <summary>
        /// Both arguments are ignored here.
        /// </summary>
        public Application(IntPtr javaReference, JniHandleOwnership transfer) { }

        /// <summary>The application context of the running app.</summary>
        public static Android.Content.Context Context => context;

        internal static void SetContext(Android.Content.Context value) => context = value;

        public virtual void OnCreate() { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool AllowBackup { get; set; }
        public bool Debuggable { get; set; }
        public string Icon { get; set; }
        public string Label { get; set; }
        public bool LargeHeap { get; set; }
        public string Name { get; set; }
        public string RoundIcon { get; set; }
        public bool SupportsRtl { get; set; }
        public string Theme { get; set; }
        public bool UsesCleartextTraffic { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public ConfigChanges ConfigurationChanges { get; set; }
        public bool Exported { get; set; }
        public string Icon { get; set; }
        public string Label { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool MainLauncher { get; set; }
        public string Name { get; set; }
        public bool NoHistory { get; set; }
        public string RoundIcon { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public string Theme { get; set; }
    }
}
