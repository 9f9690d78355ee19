// Stand-in for Microsoft.Maui.Storage Preferences and SecureStorage, and Xamarin.Essentials Preferences (Xamarin.Android platform is not available on Linux).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Microsoft.Maui.Storage
{
    /// <summary>A JSON object in a file of the app's data folder, written through on every change.</summary>
    internal sealed class JsonStore
    {
        readonly string fileName;
        readonly object gate = new object();

        public JsonStore(string fileName) { this.fileName = fileName; }

        string Path => System.IO.Path.Combine(AndroidStubs.Device.Current?.DataDir ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-stubs"), fileName);

        JsonObject Read()
        {
            var path = Path;
            return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) as JsonObject ?? new JsonObject() : new JsonObject();
        }

        public T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                var node = Read()[key];
                if (node == null)
                {
                    return defaultValue;
                }
                try
                {
                    return node.GetValue<T>();
                }
                catch (Exception e) when (e is InvalidOperationException || e is FormatException)
                {
                    return defaultValue;
                }
            }
        }

        public bool Contains(string key)
        {
            lock (gate)
            {
                return Read().ContainsKey(key);
            }
        }

        public void Change(Action<JsonObject> change)
        {
            lock (gate)
            {
                var data = Read();
                change(data);
                var path = Path;
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                File.WriteAllText(path, data.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            }
        }
    }

    /// <summary>Key/value settings of the app, kept in preferences.json in its data folder.</summary>
    public static class Preferences
    {
        static readonly JsonStore Store = new JsonStore("preferences.json");

        public static bool ContainsKey(string key) => Store.Contains(key);

        public static void Remove(string key) => Store.Change(d => d.Remove(key));

        public static string Get(string key, string defaultValue) => Store.Get(key, defaultValue);
        public static bool Get(string key, bool defaultValue) => Store.Get(key, defaultValue);
        public static int Get(string key, int defaultValue) => Store.Get(key, defaultValue);
        public static long Get(string key, long defaultValue) => Store.Get(key, defaultValue);

        public static void Set(string key, string value) => Store.Change(d => { if (value == null) d.Remove(key); else d[key] = value; });
        public static void Set(string key, bool value) => Store.Change(d => d[key] = value);
        public static void Set(string key, int value) => Store.Change(d => d[key] = value);
        public static void Set(string key, long value) => Store.Change(d => d[key] = value);
    }

    public interface ISecureStorage
    {
        Task<string> GetAsync(string key);
        Task SetAsync(string key, string value);
        bool Remove(string key);
    }

    /// <summary>Secrets of the app, kept in secure_storage.json in its data folder.</summary>
    public static class SecureStorage
    {
        public static ISecureStorage Default { get; } = new FileSecureStorage();

        sealed class FileSecureStorage : ISecureStorage
        {
            readonly JsonStore store = new JsonStore("secure_storage.json");

            public Task<string> GetAsync(string key) => Task.FromResult(store.Get<string>(key, null));

            public Task SetAsync(string key, string value)
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                // This stub writes the value into the JSON file as plain text, unlike MAUI's
                // SecureStorage on Android, which encrypts values with a key held in the Android
                // Keystore.
                store.Change(d => d[key] = value);
                return Task.CompletedTask;
            }

            public bool Remove(string key)
            {
                bool had = store.Contains(key);
                store.Change(d => d.Remove(key));
                return had;
            }
        }
    }
}

namespace Xamarin.Essentials
{
    /// <summary>Xamarin.Essentials' settings are the same store as MAUI's.</summary>
    public static class Preferences
    {
        public static bool Get(string key, bool defaultValue) => Microsoft.Maui.Storage.Preferences.Get(key, defaultValue);
    }
}
