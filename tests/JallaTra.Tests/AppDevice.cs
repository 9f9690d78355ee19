using System;
using System.IO;
using AndroidStubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JallaTra.Tests
{
    /// <summary>
    /// Starts LineupHQ on the device stand-in, as the start command does, with its own data folder.
    /// </summary>
    public static class AppDevice
    {
        public static Device Start(string dataDir = null)
        {
            dataDir ??= Path.Combine(Path.GetTempPath(), "lhq-test-" + Guid.NewGuid().ToString("N"));
            var device = new Device(typeof(JallaTra.Android.MainActivity).Assembly, dataDir, TextWriter.Null);
            device.Start();
            return device;
        }
    }
}
