using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The managers are static and share one settings file, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CEX.Tests
{
    internal static class TestSetup
    {
        /// <summary>
        /// Points the user's application-data folder at a new empty folder before any manager
        /// reads it, so no settings or log file of an earlier run is seen.
        /// </summary>
        [ModuleInitializer]
        internal static void UseEmptyDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "cex-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
        }
    }
}
