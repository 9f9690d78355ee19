// Stand-in for AndroidX.Core of the Xamarin.AndroidX bindings (Xamarin.Android platform is not available on Linux).
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>The ARGB value of a color from the app's Resources/values.</summary>
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);

        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
    }
}

namespace AndroidX.Core.View
{
    public static class MenuItemCompat
    {
        public static Android.Views.View GetActionView(IMenuItem item) => item.ActionView;
    }
}
