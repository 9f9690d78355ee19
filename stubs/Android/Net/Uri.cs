// Stand-in for Android.Net.Uri of Mono.Android (Xamarin.Android platform is not available on Linux).
namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Path => System.Uri.TryCreate(text, System.UriKind.Absolute, out var u) ? u.AbsolutePath : text;

        public override string ToString() => text;
    }
}
