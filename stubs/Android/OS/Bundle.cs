// Stand-in for Android.OS of Mono.Android (Xamarin.Android platform is not available on Linux).
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    /// <summary>A key/value map in insertion order.</summary>
    public sealed class Bundle : Java.Lang.Object
    {
        /// <summary>
        /// Keys keep insertion order, so Describe and ToString list entries in the order they were
        /// put; Android's Bundle keeps them in an ArrayMap ordered by key hash instead.
        /// </summary>
        readonly OrderedDictionary<string, Java.Lang.Object> map = new OrderedDictionary<string, Java.Lang.Object>();

        public Bundle() { }

        public Bundle(Bundle b)
        {
            if (b != null)
            {
                foreach (var pair in b.map)
                {
                    map[pair.Key] = pair.Value;
                }
            }
        }

        internal bool IsEmpty => map.Count == 0;

        public bool ContainsKey(string key) => map.ContainsKey(key);

        public Java.Lang.Object Get(string key) => map.TryGetValue(key, out var value) ? value : null;

        public void PutString(string key, string value) => map[key] = value == null ? null : new Java.Lang.String(value);
        public void PutInt(string key, int value) => map[key] = new Java.Lang.Integer(value);
        public void PutBoolean(string key, bool value) => map[key] = new Java.Lang.Boolean(value);

        internal void Put(string key, Java.Lang.Object value) => map[key] = value;

        public void PutStringArrayList(string key, System.Collections.Generic.IList<string> value) => map[key] = new Android.Runtime.JavaList<string>(value);

        public System.Collections.Generic.IList<string> GetStringArrayList(string key) => (Get(key) as Android.Runtime.JavaList<string>)?.ToList();

        public string GetString(string key) => (Get(key) as Java.Lang.String)?.ToString();
        public int GetInt(string key) => GetInt(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key) is Java.Lang.Integer i ? i.IntValue() : defaultValue;
        public bool GetBoolean(string key) => GetBoolean(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Get(key) is Java.Lang.Boolean b ? b.BooleanValue() : defaultValue;

        internal string Describe() => "{" + string.Join(", ", map.Select(p => p.Key + "=" + (p.Value?.ToString() ?? "null"))) + "}";

        public override string ToString() => "Bundle[" + Describe() + "]";
    }

    public interface IBinder
    {
    }

    internal sealed class Binder : Java.Lang.Object, IBinder
    {
    }
}
