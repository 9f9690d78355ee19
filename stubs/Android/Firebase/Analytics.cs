// Stand-in for Firebase.Analytics of the Xamarin.Firebase bindings (Xamarin.Android platform is not available on Linux).
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
    /// <summary>Analytics events are printed by the device as `analytics: NAME {k=v, ...}`.</summary>
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics Instance = new FirebaseAnalytics();

        FirebaseAnalytics() { }

        public static FirebaseAnalytics GetInstance(Context context) => Instance;

        public void LogEvent(string name, Bundle parameters) =>
            AndroidStubs.Device.Require.Print("analytics: " + name + " " + (parameters?.Describe() ?? "{}"));

        /// <summary>
        /// Prints only the screen name, whereas Firebase records the screen and its class.
        /// </summary>
        public void SetCurrentScreen(Activity activity, string screenName, string screenClassOverride) =>
            AndroidStubs.Device.Require.Print("analytics: screen " + screenName);
    }
}
