// Stand-in for binding namespaces the app imports but whose types it does not use yet (Xamarin.Android platform is not available on Linux).
// One internal type each, so that `using X;` compiles.

namespace Android.Media { internal static class NamespaceMarker { } }

namespace Android.Provider
{
    /// <summary>For `using static Android.Provider.Settings;`.</summary>
    public static class Settings { }
}

namespace Java.Util { internal static class NamespaceMarker { } }

namespace Java.Time.Temporal { internal static class NamespaceMarker { } }

namespace Javax.Xml.Transform { internal static class NamespaceMarker { } }

namespace Google.Android.Material.FloatingActionButton { internal static class NamespaceMarker { } }


namespace AndroidX.Core.Graphics.Drawable { internal static class NamespaceMarker { } }

namespace Java.Interop { internal static class NamespaceMarker { } }

namespace Android.Views.InputMethodServices { internal static class NamespaceMarker { } }

namespace Java.Text { internal static class NamespaceMarker { } }

namespace Android.Hardware.Camera2.Params { internal static class NamespaceMarker { } }

namespace Java.Util.Functions { internal static class NamespaceMarker { } }

namespace Android.Text.Style { internal static class NamespaceMarker { } }

namespace Google.Android.Material.Card { internal static class NamespaceMarker { } }

namespace Google.Android.Material.ProgressIndicator { internal static class NamespaceMarker { } }

namespace Bumptech.Glide.Signature { internal static class NamespaceMarker { } }

namespace Bumptech.Glide.Util { internal static class NamespaceMarker { } }

namespace Bumptech.Glide.Annotations { internal static class NamespaceMarker { } }

namespace Android.App.Roles { internal static class NamespaceMarker { } }

namespace Android.Icu.Text { internal static class NamespaceMarker { } }

namespace Android.Net.Http { internal static class NamespaceMarker { } }

namespace Android
{
    /// <summary>The permissions an app names in its manifest.</summary>
    public static class Manifest
    {
        /// <summary>
        /// Only two permissions are defined here; Android's Manifest.Permission has many more, with
        /// the same string values for these two.
        /// </summary>
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}


namespace Android.Renderscripts
{
    /// <summary>For `using static Android.Renderscripts.ScriptGroup;`.</summary>
    public static class ScriptGroup { }
}

namespace Android.Animation { internal static class NamespaceMarker { } }

namespace Android.Views.Animations { internal static class NamespaceMarker { } }

namespace Android.Views
{
    /// <summary>For `using static Android.Views.ViewTreeObserver;`.</summary>
    public static class ViewTreeObserver { }

    /// <summary>
    /// Only one feature is defined here, with Android's value 5; the platform enum has many more,
    /// such as NoTitle.
    /// </summary>
    public enum WindowFeatures
    {
        IndeterminateProgress = 5,
    }
}

namespace Xamarin.Android.Net { internal static class NamespaceMarker { } }

namespace Android.Service.Autofill { internal static class NamespaceMarker { } }
