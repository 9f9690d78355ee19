// Stand-in for Android.Graphics.Color of Mono.Android (Xamarin.Android platform is not available on Linux).
namespace Android.Graphics
{
    public static class PorterDuff
    {
        public sealed class Mode : Java.Lang.Object
        {
            Mode() { }

            public static Mode SrcAtop { get; } = new Mode();
            public static Mode Multiply { get; } = new Mode();
        }
    }

    /// <summary>Where custom views and item touch helpers draw; nothing is drawn here.</summary>
    public class Canvas : Java.Lang.Object
    {
        public Canvas() { }

        public Canvas(Bitmap bitmap) { }

        public int Save() => 0;
        public void Restore() { }
        public void Translate(float dx, float dy) { }
        public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
    }

    public sealed class Typeface : Java.Lang.Object
    {
        Typeface() { }

        public static Typeface DefaultBold { get; } = new Typeface();
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
    }

    /// <summary>An image decoded from a drawable resource or made to draw a view on: nothing is drawn, so it stays blank.</summary>
    public class Bitmap : Java.Lang.Object
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap { Width = width, Height = height };

        /// <summary>Writes the blank image as a 1x1 transparent PNG.</summary>
        public bool Compress(CompressFormat format, int quality, System.IO.Stream stream)
        {
            // Format, quality and the bitmap's size are ignored, so the same bytes are written
            // every time.
            stream.Write(System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
            return true;
        }

        public sealed class Config : Java.Lang.Object
        {
            Config() { }

            public static Config Argb8888 { get; } = new Config();
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat() { }

            public static CompressFormat Png { get; } = new CompressFormat();
        }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Any id gives a new bitmap with width and height 0, where Android returns null for a
        /// resource it cannot decode.
        /// </summary>
        public static Bitmap DecodeResource(Content.Res.Resources res, int id) => new Bitmap();
    }

    public struct Color
    {
        readonly int argb;

        public Color(int r, int g, int b, int a) { argb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff); }

        Color(int argb) { this.argb = argb; }

        public static Color Transparent => new Color(0);

        public static Color Black => new Color(unchecked((int)0xff000000));

        internal static Color FromArgb(int argb) => new Color(argb);

        public static Color ParseColor(string colorString) => new Color(AndroidStubs.AppResources.ParseColor(colorString));

        public int ToArgb() => argb;

        public static int GetAlphaComponent(int color) => (color >> 24) & 0xff;
        public static int GetRedComponent(int color) => (color >> 16) & 0xff;
        public static int GetGreenComponent(int color) => (color >> 8) & 0xff;
        public static int GetBlueComponent(int color) => color & 0xff;

        public override string ToString() => "#" + argb.ToString("x8");
    }
}
