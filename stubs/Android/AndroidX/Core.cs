// Stand-in for AndroidX.Core of the Xamarin.AndroidX bindings (Xamarin.Android platform is not available on Linux).
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>The ARGB value of a color from the app's Resources/values.</summary>
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id).ToArgb();

        /// <summary>Every permission the app asks for is granted on this device.</summary>
        public static int CheckSelfPermission(Context context, string permission) => (int)Android.Content.PM.Permission.Granted;

        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
    }
}

namespace AndroidX.Core.Content
{
    /// <summary>Shares the app's files as content URIs; the authority must be a provider of the app's manifest.</summary>
    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            if (!AndroidStubs.Device.Require.Resources.HasProvider(authority))
            {
                throw new Java.Lang.IllegalArgumentException("Couldn't find meta-data for provider with authority " + authority);
            }
            return Android.Net.Uri.Parse("content://" + authority + "/root" + file.AbsolutePath);
        }
    }
}

namespace AndroidX.Core.Content
{
    /// <summary>ParlayBetSlipFragment names it in an alias and uses none of it.</summary>
    public static class PermissionChecker { }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>Every permission is granted already; the activity hears nothing more.</summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) { }
    }
}

namespace AndroidX.Core.View
{
    public static class MenuItemCompat
    {
        public static Android.Views.View GetActionView(IMenuItem item) => item.ActionView;
    }
}
