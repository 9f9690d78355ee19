// Stand-in for the remote services the apps call: JSON files in the state folder, seeded from data/ on first use.
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Stubs.Services;

static class Store
{
    static readonly object Gate = new();
    static readonly JsonSerializerOptions Indented = new() { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    public static readonly JsonSerializerOptions Compact = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    // Loads state/<name> (copying data/<name>, or starting from []), runs work on it, then saves it if asked.
    public static T Locked<T>(string name, bool save, Func<JsonArray, T> work)
    {
        lock (Gate)
        {
            var path = Path.Combine(Paths.StateDir, name);
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Paths.StateDir);
                var seed = Path.Combine(Paths.DataDir, name);
                File.WriteAllText(path, File.Exists(seed) ? File.ReadAllText(seed) : "[]");
            }
            var list = JsonNode.Parse(File.ReadAllText(path)) as JsonArray ?? new JsonArray();
            var result = work(list);
            if (save)
            {
                File.WriteAllText(path + ".tmp", list.ToJsonString(Indented));
                File.Move(path + ".tmp", path, overwrite: true);
            }
            return result;
        }
    }

    public static string NewSalt() => Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));

    public static string Hash(string salt, string password) =>
        Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(salt + password)));

    public static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
}
