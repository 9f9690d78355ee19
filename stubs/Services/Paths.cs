// Stand-in for the remote services the apps call: where the stubs folder, seed data and run-time state live.
namespace Stubs.Services;

static class Paths
{
    // STUBS_DIR, or the "stubs" folder of the first parent (of the binary, then of the cwd) holding stubs/setup.sh.
    public static readonly string StubsDir = FindStubs();
    public static readonly string DataDir = Path.Combine(StubsDir, "Services", "data");
    public static readonly string StateDir = Environment.GetEnvironmentVariable("STUB_STATE_DIR") is { Length: > 0 } s
        ? Path.GetFullPath(s) : Path.Combine(StubsDir, "Services", "state");

    static string FindStubs()
    {
        if (Environment.GetEnvironmentVariable("STUBS_DIR") is { Length: > 0 } env) return Path.GetFullPath(env);
        foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "stubs", "setup.sh"))) return Path.Combine(d.FullName, "stubs");
        throw new DirectoryNotFoundException("stubs/setup.sh not found above " + AppContext.BaseDirectory + "; set STUBS_DIR.");
    }
}
