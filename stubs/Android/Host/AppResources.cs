// Stand-in for the Android resource table, read from the app assembly (Xamarin.Android platform is not available on Linux).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace AndroidStubs
{
    /// <summary>
    /// The app's resources: ids from its generated Resource class (stubs/Android/Resources.targets), values and XML
    /// files from the files under Resources/ and Properties/AndroidManifest.xml embedded in the app assembly.
    /// The resources of the app projects it references are merged in, as Xamarin merges a library's: one id a name
    /// (the app's where it has the name), written into the libraries' Resource fields, and their files and values
    /// where the app has none of its own.
    /// </summary>
    internal sealed class AppResources
    {
        public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        public static readonly XNamespace AppNs = "http://schemas.android.com/apk/res-auto";

        // Ids of the platform (android.R.id) that layouts and list fragments use.
        static readonly Dictionary<string, int> SystemIds = new Dictionary<string, int>
        {
            ["content"] = 0x01020002, ["empty"] = 0x01020004, ["list"] = 0x0102000a,
            ["text1"] = 0x01020014, ["text2"] = 0x01020015, ["home"] = 0x0102002c,
        };

        readonly Assembly app;
        readonly Dictionary<string, int> ids = new Dictionary<string, int>();          // "kind/name" -> id
        readonly Dictionary<int, string> names = new Dictionary<int, string>();        // id -> "kind/name"
        readonly Dictionary<string, (Assembly, string)> files = new Dictionary<string, (Assembly, string)>();  // "kind/name" -> embedded resource
        readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        readonly Dictionary<string, string> colors = new Dictionary<string, string>();
        readonly Dictionary<string, List<string>> arrays = new Dictionary<string, List<string>>();
        readonly Dictionary<string, XDocument> xmlCache = new Dictionary<string, XDocument>();

        public AppResources(Assembly app)
        {
            this.app = app;
            LoadIds(app, merge: false);
            foreach (var library in Libraries(app))
            {
                LoadIds(library, merge: true);
                LoadFiles(library);
            }
            LoadFiles(app);
            manifest = app.GetManifestResourceNames().Contains("Properties/AndroidManifest.xml") ? Load((app, "Properties/AndroidManifest.xml")) : null;
            PackageName = (string)manifest?.Root?.Attribute("package") ?? app.GetName().Name.ToLowerInvariant();
            VersionName = (string)manifest?.Root?.Attribute(AndroidNs + "versionName") ?? "1.0";
            int.TryParse((string)manifest?.Root?.Attribute(AndroidNs + "versionCode"), out int code);
            VersionCode = code;
        }

        /// <summary>The app projects the app references: those with resources of their own (a generated Resource class).</summary>
        internal static List<Assembly> Libraries(Assembly app) =>
            app.GetReferencedAssemblies().Select(LoadLibrary).Where(a => a?.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>() != null).ToList();

        static Assembly LoadLibrary(AssemblyName name)
        {
            try
            {
                return Assembly.Load(name);
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary>The assembly's resource files (a later assembly's win) and values.</summary>
        void LoadFiles(Assembly assembly)
        {
            foreach (var resource in assembly.GetManifestResourceNames().OrderBy(n => n, StringComparer.Ordinal))
            {
                if (!resource.StartsWith("Resources/", StringComparison.Ordinal))
                {
                    continue;
                }
                var parts = resource.Split('/');
                if (parts.Length != 3)
                {
                    continue;
                }
                var folder = parts[1];
                var kind = folder.Split('-')[0];
                if (folder == "values")
                {
                    LoadValues(Load((assembly, resource)));
                    continue;
                }
                var key = kind + "/" + FileResourceName(parts[2]);
                // The unqualified folder (layout/) wins over qualified ones (layout-land/).
                if (!files.TryGetValue(key, out var known) || known.Item1 != assembly || folder == kind)
                {
                    files[key] = (assembly, resource);
                }
            }
        }

        public string PackageName { get; }

        /// <summary>Whether the manifest declares a content provider with this authority.</summary>
        public bool HasProvider(string authority) => manifest?.Descendants("provider")
            .Any(p => ((string)p.Attribute(AndroidNs + "authorities") ?? "").Replace("${applicationId}", PackageName).Split(';').Contains(authority)) == true;

        readonly XDocument manifest;
        public string VersionName { get; }
        public int VersionCode { get; }

        internal static string FileResourceName(string fileName)
        {
            var name = fileName.Substring(0, fileName.IndexOf('.') < 0 ? fileName.Length : fileName.IndexOf('.'));
            return name;
        }

        static readonly string[] Kinds = { "Array", "Color", "Drawable", "Id", "Layout", "Menu", "Mipmap", "Navigation", "String" };

        /// <summary>
        /// The ids of an assembly's Resource classes. The app's are set to the values its build gave them (0x7f, the
        /// kind, the name's index among the kind's names), as another app may have changed them in this process; a
        /// library's take the app's id of the same name, or a new one after the app's.
        /// </summary>
        void LoadIds(Assembly assembly, bool merge)
        {
            var resourceTypes = assembly.GetTypes().Where(t => t.Name == "Resource" && t.GetNestedTypes().Length > 0);
            foreach (var nested in resourceTypes.SelectMany(t => t.GetNestedTypes()))
            {
                int typeId = Array.IndexOf(Kinds, nested.Name) + 1;
                var kind = nested.Name.ToLowerInvariant();
                var fields = nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int) && !f.IsLiteral && !f.IsInitOnly)
                    .OrderBy(f => f.Name, StringComparer.Ordinal).ToList();
                for (int index = 0; index < fields.Count; index++)
                {
                    var key = kind + "/" + fields[index].Name;
                    if (!ids.TryGetValue(key, out int value))
                    {
                        value = merge ? names.Keys.Where(v => v >> 16 == (0x7f00 | typeId)).DefaultIfEmpty(0x7f000000 | typeId << 16 | 0xffff).Max() + 1 : 0x7f000000 | typeId << 16 | index;
                        ids[key] = value;
                        names[value] = key;
                    }
                    fields[index].SetValue(null, value);
                }
            }
        }

        XDocument Load((Assembly, string) resource)
        {
            if (!xmlCache.TryGetValue(resource.Item1.GetName().Name + "/" + resource.Item2, out var doc))
            {
                using var stream = resource.Item1.GetManifestResourceStream(resource.Item2);
                doc = XDocument.Load(stream, LoadOptions.SetLineInfo);
                xmlCache[resource.Item1.GetName().Name + "/" + resource.Item2] = doc;
            }
            return doc;
        }

        void LoadValues(XDocument doc)
        {
            foreach (var e in doc.Root.Elements())
            {
                var name = (string)e.Attribute("name");
                if (name == null)
                {
                    continue;
                }
                switch (e.Name.LocalName)
                {
                    case "string":
                        strings[name] = UnescapeString(e.Value);
                        break;
                    case "color":
                        colors[name] = e.Value.Trim();
                        break;
                    case "array":
                    case "string-array":
                    case "integer-array":
                        arrays[name] = e.Elements("item").Select(i => UnescapeString(i.Value)).ToList();
                        break;
                }
            }
        }

        static string UnescapeString(string raw)
        {
            var s = raw.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
            {
                s = s.Substring(1, s.Length - 2);
            }
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>The id of a resource, e.g. ("id", "username"); 0 when unknown.</summary>
        public int GetId(string kind, string name)
        {
            if (kind == "id" && name.StartsWith("android:", StringComparison.Ordinal))
            {
                return SystemIds.TryGetValue(name.Substring(8), out int sys) ? sys : 0;
            }
            if (ids.TryGetValue(kind + "/" + name, out int id))
            {
                return id;
            }
            return kind == "id" && SystemIds.TryGetValue(name, out int system) ? system : 0;
        }

        /// <summary>The name of a resource id ("username"), or null.</summary>
        public string GetName(int id)
        {
            if (names.TryGetValue(id, out var key))
            {
                return key.Substring(key.IndexOf('/') + 1);
            }
            var sys = SystemIds.FirstOrDefault(p => p.Value == id);
            return sys.Key;
        }

        public string GetKind(int id) => names.TryGetValue(id, out var key) ? key.Substring(0, key.IndexOf('/')) : null;

        /// <summary>Resolves "@+id/x", "@id/x", "@android:id/x", "@layout/x", ... to an id; 0 when it is none.</summary>
        public int Resolve(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@')
            {
                return 0;
            }
            var body = reference.Substring(reference.StartsWith("@+", StringComparison.Ordinal) ? 2 : 1);
            bool system = body.StartsWith("android:", StringComparison.Ordinal);
            if (system)
            {
                body = body.Substring(8);
            }
            int slash = body.IndexOf('/');
            if (slash < 0)
            {
                return 0;
            }
            var kind = body.Substring(0, slash);
            var name = body.Substring(slash + 1);
            return GetId(kind, system ? "android:" + name : name);
        }

        /// <summary>A literal text, or the value of "@string/x".</summary>
        public string ResolveText(string value)
        {
            if (value != null && value.StartsWith("@string/", StringComparison.Ordinal))
            {
                return strings.TryGetValue(value.Substring(8), out var s) ? s : value;
            }
            return value != null && value.StartsWith("\\@", StringComparison.Ordinal) ? value.Substring(1) : value;
        }

        string KeyOf(int id, string kind)
        {
            if (!names.TryGetValue(id, out var key) || (kind != null && !key.StartsWith(kind + "/", StringComparison.Ordinal)))
            {
                throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            }
            return key;
        }

        public string GetString(int id)
        {
            var name = KeyOf(id, "string").Substring(7);
            return strings.TryGetValue(name, out var s) ? ResolveText(s) : throw new Android.Content.Res.Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));
        }

        public string[] GetStringArray(int id)
        {
            var name = KeyOf(id, "array").Substring(6);
            return arrays.TryGetValue(name, out var items) ? items.Select(ResolveText).ToArray() : throw new Android.Content.Res.Resources.NotFoundException("Array resource ID #0x" + id.ToString("x"));
        }

        public int[] GetIntArray(int id) => GetStringArray(id).Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();

        public int GetColor(int id)
        {
            var name = KeyOf(id, "color").Substring(6);
            if (!colors.TryGetValue(name, out var value))
            {
                throw new Android.Content.Res.Resources.NotFoundException("Color resource ID #0x" + id.ToString("x"));
            }
            while (value.StartsWith("@color/", StringComparison.Ordinal) && colors.TryGetValue(value.Substring(7), out var next))
            {
                value = next;
            }
            return ParseColor(value);
        }

        /// <summary>"@color/name" of the first color with this value, or null.</summary>
        public string ColorName(int argb)
        {
            var name = colors.Keys.OrderBy(n => n, StringComparer.Ordinal).FirstOrDefault(n => GetColor(GetId("color", n)) == argb);
            return name == null ? null : "@color/" + name;
        }

        internal static int ParseColor(string value)
        {
            var hex = value.TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
            {
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            }
            uint argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (hex.Length == 6)
            {
                argb |= 0xff000000;
            }
            return unchecked((int)argb);
        }

        /// <summary>The XML of a layout, menu or navigation resource.</summary>
        public XDocument GetXml(int id, string kind)
        {
            var key = KeyOf(id, kind);
            if (!files.TryGetValue(key, out var resource))
            {
                throw new Android.Content.Res.Resources.NotFoundException("File res/" + key + ".xml from resource ID #0x" + id.ToString("x") + " is not in the app");
            }
            return Load(resource);
        }
    }
}
