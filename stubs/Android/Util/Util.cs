// Stand-in for Android.Util of Mono.Android (Xamarin.Android platform is not available on Linux).
namespace Android.Util
{
    /// <summary>The attributes of a view's element in a layout file.</summary>
    public interface IAttributeSet
    {
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    /// <summary>The screen of the device: one pixel a dp.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1;
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Px ? value : value * metrics.Density;
    }

    /// <summary>Writes to the device log (logcat).</summary>
    public static class Log
    {
        static int Write(string level, string tag, string msg)
        {
            AndroidStubs.Device.Current?.WriteLog(level + "/" + tag + ": " + msg);
            return 0;
        }

        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
    }
}
