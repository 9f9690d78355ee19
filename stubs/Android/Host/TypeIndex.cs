// Stand-in for the Android class loader, finding view and fragment classes by name (Xamarin.Android platform is not available on Linux).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Views;

namespace AndroidStubs
{
    /// <summary>
    /// Maps class names of layouts and navigation graphs to types of the app or of this stand-in:
    /// `TextView` (android.widget / android.view), `androidx.fragment.app.FragmentContainerView`,
    /// `com.google.android.material.X` (Google.Android.Material.X), `JallaTra.Android.X` or `jallatra.android.X`.
    /// </summary>
    internal sealed class TypeIndex
    {
        static readonly string[] SimpleNamespaces = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

        readonly Dictionary<string, List<Type>> byLowerName = new Dictionary<string, List<Type>>();
        readonly Assembly stubs = typeof(View).Assembly;

        public TypeIndex(Assembly app)
        {
            Type[] appTypes;
            try
            {
                appTypes = app.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                appTypes = e.Types.Where(t => t != null).ToArray();
            }
            // The app projects the app references (their screens are in its navigation graph) come after the app.
            var libraries = AppResources.Libraries(app).SelectMany(library => library.GetExportedTypes());
            foreach (var type in appTypes.Concat(libraries).Concat(stubs.GetExportedTypes()))
            {
                if (type.FullName == null || type.IsNested || type.IsGenericTypeDefinition)
                {
                    continue;
                }
                var key = type.FullName.ToLowerInvariant();
                if (!byLowerName.TryGetValue(key, out var list))
                {
                    byLowerName[key] = list = new List<Type>();
                }
                list.Add(type);
            }
        }

        Type Find(string name, Type baseType)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            var candidates = new List<string>();
            if (!name.Contains('.'))
            {
                candidates.AddRange(SimpleNamespaces.Select(ns => ns + name));
            }
            else
            {
                candidates.Add(name);
                if (name.StartsWith("com.", StringComparison.Ordinal) || name.StartsWith("org.", StringComparison.Ordinal))
                {
                    candidates.Add(name.Substring(4));
                }
            }
            foreach (var candidate in candidates)
            {
                if (byLowerName.TryGetValue(candidate.ToLowerInvariant(), out var types))
                {
                    var match = types.FirstOrDefault(t => t.FullName == candidate && baseType.IsAssignableFrom(t))
                        ?? types.FirstOrDefault(t => baseType.IsAssignableFrom(t));
                    if (match != null)
                    {
                        return match;
                    }
                }
            }
            return null;
        }

        public Type FindView(string name) => Find(name, typeof(View));

        public Type FindFragment(string name) => Find(name, typeof(AndroidX.Fragment.App.Fragment));

        public Type FindActivity(string name) => Find(name, typeof(Android.App.Activity));
    }
}
