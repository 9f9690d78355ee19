// Stand-in for Android.Content.Res.Resources of Mono.Android (Xamarin.Android platform is not available on Linux).
using Android.Graphics.Drawables;
using AndroidStubs;

namespace Android.Content.Res
{
    /// <summary>Values from the app's Resources/values/*.xml, looked up by the ids of its generated Resource class.</summary>
    public class Resources : Java.Lang.Object
    {
        internal Resources() { }

        static AppResources Table => Device.Require.Resources;

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public string GetString(int id) => Table.GetString(id);

        public string[] GetStringArray(int id) => Table.GetStringArray(id);

        public int[] GetIntArray(int id) => Table.GetIntArray(id);

        public Android.Graphics.Color GetColor(int id) => Android.Graphics.Color.FromArgb(Table.GetColor(id));

        public Drawable GetDrawable(int id) => Drawable.FromResource(id);

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException() { }
            public NotFoundException(string name) : base(name) { }
        }
    }
}
