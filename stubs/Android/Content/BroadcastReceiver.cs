// Stand-in for Android.Content.BroadcastReceiver and IntentFilter of Mono.Android (Xamarin.Android platform is not available on Linux).
using System;
using System.Collections.Generic;

namespace Android.Content
{
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();

        public IntentFilter(string action) { Actions.Add(action); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
    }
}

namespace Android.Content
{
    /// <summary>Key-value preferences of the app: nothing is kept in these (the app uses MAUI Preferences).</summary>
    public interface ISharedPreferences
    {
        System.Collections.Generic.ICollection<string> GetStringSet(string key, System.Collections.Generic.ICollection<string> defValues);
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context) => new Empty();

        sealed class Empty : Java.Lang.Object, Android.Content.ISharedPreferences
        {
            public System.Collections.Generic.ICollection<string> GetStringSet(string key, System.Collections.Generic.ICollection<string> defValues) => defValues;
        }
    }
}
