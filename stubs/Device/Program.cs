// Stand-in for an Android device, run as `dotnet run --project stubs/Device -- APP.dll [--data DIR]` (Xamarin.Android platform is not available on Linux).
using System;
using System.IO;
using System.Reflection;

namespace AndroidStubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string appPath = null;
            string dataDir = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    dataDir = args[++i];
                }
                else
                {
                    appPath = args[i];
                }
            }
            if (appPath == null || !File.Exists(appPath))
            {
                Console.Error.WriteLine("usage: dotnet run --project stubs/Device -- <path to app .dll> [--data <dir>]");
                Console.Error.WriteLine("then commands on stdin, one a line: screen | tap ID | tap LIST[ROW] | tap LIST[ROW]/ID | type ID TEXT | ime ID [ACTION] | select ID POS | back | dialog BUTTON | nav DESTINATION | wait | quit");
                return 2;
            }

            // What the user sees goes to stdout; the app's own console output and the device log go to stderr.
            var screen = Console.Out;
            Console.SetOut(Console.Error);

            // The assemblies the app references (the app project it shares screens with, too) load from its folder.
            var appDir = Path.GetDirectoryName(Path.GetFullPath(appPath));
            System.Runtime.Loader.AssemblyLoadContext.Default.Resolving += (context, name) =>
                File.Exists(Path.Combine(appDir, name.Name + ".dll")) ? context.LoadFromAssemblyPath(Path.Combine(appDir, name.Name + ".dll")) : null;
            var app = Assembly.LoadFrom(Path.GetFullPath(appPath));
            var device = new Device(app, dataDir ?? DefaultDataDir(app), screen, Console.Error);
            device.Start();
            string line;
            while (device.IsRunning && (line = Console.In.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                screen.WriteLine("> " + line.Trim());
                screen.Flush();
                device.Run(line);
            }
            device.Quit();
            return 0;
        }

        /// <summary>stubs/.data/PACKAGE/ of the repo this device was built in (else ./.data/PACKAGE/).</summary>
        static string DefaultDataDir(Assembly app)
        {
            string package;
            using (var probe = new Device(app, Path.GetTempPath(), TextWriter.Null))
            {
                package = probe.PackageName;
            }
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (dir.Name == "stubs" && Directory.Exists(Path.Combine(dir.FullName, "Android")))
                {
                    return Path.Combine(dir.FullName, ".data", package);
                }
            }
            return Path.Combine(".data", package);
        }
    }
}
