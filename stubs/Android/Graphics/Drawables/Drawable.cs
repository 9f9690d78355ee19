// Stand-in for Android.Graphics.Drawables.Drawable of Mono.Android (Xamarin.Android platform is not available on Linux).
namespace Android.Graphics.Drawables
{
    /// <summary>A decoded image: none is ever decoded here.</summary>
    public class BitmapDrawable : Drawable
    {
        internal BitmapDrawable() : base(null) { }

        public Bitmap Bitmap => null;
    }

    /// <summary>An image resource; nothing is drawn, its name is what the device shows.</summary>
    public class Drawable : Java.Lang.Object
    {
        internal Drawable(string name) { Name = name; }

        internal string Name { get; }

        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }

        internal static Drawable FromResource(int id)
        {
            var table = AndroidStubs.Device.Require.Resources;
            var kind = table.GetKind(id);
            if (kind != "drawable" && kind != "mipmap" && kind != "color")
            {
                throw new Android.Content.Res.Resources.NotFoundException("Drawable resource ID #0x" + id.ToString("x"));
            }
            return new Drawable("@" + kind + "/" + table.GetName(id));
        }
    }
}
