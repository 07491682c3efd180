/*
 * Points the game's path and connection settings at this checkout before any test code runs, since
 * a module initializer runs once when the test assembly loads. Each setting is written only when
 * it is not already set. Resources come from the source tree and persistent data from a fresh temp
 * folder, and the connection check URL is the test assembly's own file URI.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace CityTransportTycoon.Tests
{
    /// <summary>Points the game's settings at this clone before any test runs, wherever the test host starts.</summary>
    internal static class TestSettings
    {
        public static string ResourcesFolder { get; private set; }

        [ModuleInitializer]
        internal static void Initialize()
        {
            // CallerFilePath gives this file's compile-time path, so the folder resolves against
            // the source tree, not the host's working directory:
            // tests/CityTransportTycoon.Tests/../../src/Assets/Resources.
            ResourcesFolder = Path.GetFullPath(Path.Combine(SourceFolder(), "..", "..", "src", "Assets", "Resources"));
            SetDefault("CTT_RESOURCES_PATH", ResourcesFolder);
            SetDefault("CTT_PLAYFAB_TITLE_PATH", ResourcesFolder);
            SetDefault("CTT_PERSISTENT_DATA_PATH", NewDataFolder());
            SetDefault("CTT_CONNECTION_CHECK_URL", new Uri(typeof(TestSettings).Assembly.Location).AbsoluteUri);
        }

        public static string NewDataFolder()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each call names a distinct
            // folder; nothing is created here.
            return Path.Combine(Path.GetTempPath(), "ctt-tests-" + Guid.NewGuid().ToString("N"));
        }

        private static void SetDefault(string name, string value)
        {
            // Unset or empty counts as missing, so a value exported before the run wins.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(name)))
            {
                Environment.SetEnvironmentVariable(name, value);
            }
        }

        private static string SourceFolder([CallerFilePath] string path = null)
        {
            return Path.GetDirectoryName(path);
        }
    }
}
