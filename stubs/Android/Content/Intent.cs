// Stand-in for Android.Content.Intent of Mono.Android (Xamarin.Android platform is not available on Linux).
using System;
using System.Linq;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ClearTop = 0x04000000,
        SingleTop = 0x20000000,
        ClearTask = 0x00008000,
        NoHistory = 0x40000000,
    }

    public class Intent : Java.Lang.Object
    {
        internal const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ActionView = "android.intent.action.VIEW";

        public Intent() { }

        public Intent(string action) { Action = action; }

        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        /// <summary>An explicit intent for an activity class of the app.</summary>
        public Intent(Context packageContext, Type type) { Component = type; }

        internal Type Component { get; }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        internal ActivityFlags Flags { get; private set; }

        public Bundle Extras { get; private set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        Bundle Ensure() => Extras ??= new Bundle();

        public Intent PutExtra(string name, string value)
        {
            Ensure().PutString(name, value);
            return this;
        }

        public string Type { get; private set; }

        public Intent AddCategory(string category) => this;

        /// <summary>The system's app chooser for an intent (printed as the intent it wraps).</summary>
        public static Intent CreateChooser(Intent target, string title) => target;

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            return SetType(type);
        }

        /// <summary>
        /// Unlike Android, setting the type leaves Data as it is.
        /// </summary>
        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, long value)
        {
            Ensure().Put(name, new Java.Lang.Long(value));
            return this;
        }

        public Intent PutExtra(string name, Android.Net.Uri value)
        {
            Ensure().Put(name, value);
            return this;
        }

        /// <summary>
        /// An Integer extra is widened here, whereas Android's Bundle gives the default for any
        /// value that is not a Long.
        /// </summary>
        public long GetLongExtra(string name, long defaultValue) => Extras?.Get(name) switch
        {
            Java.Lang.Long l => l.LongValue(),
            Java.Lang.Integer i => i.IntValue(),
            _ => defaultValue,
        };

        public override string ToString()
        {
            var parts = new[] { Action, Component?.FullName, Data?.ToString(), Type, Extras == null || Extras.IsEmpty ? null : Extras.Describe() };
            return string.Join(" ", parts.Where(p => !string.IsNullOrEmpty(p)));
        }
    }
}
