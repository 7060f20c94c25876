using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in's objects and frame loop are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Client.Tests
{
    /// <summary>
    /// Points the program's persistent data folder and the home folder (where the current user's
    /// certificate stores are) at folders of this test run, before any test, and the player
    /// stand-ins' record (PLAYER_LOG) at a file in it; puts the open and osascript stand-ins on the PATH.
    /// </summary>
    internal static class TestEnvironment
    {
        [ModuleInitializer]
        internal static void Initialize()
        {
            var run = Path.Combine(Path.GetTempPath(), "client-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", run);
            Environment.SetEnvironmentVariable("HOME", Directory.CreateDirectory(run + "-home").FullName);
            Environment.SetEnvironmentVariable("PLAYER_LOG", Path.Combine(run, "player.log"));
            // The open and osascript stand-ins come first on the PATH, as the start puts them.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(AppContext.BaseDirectory, "Player") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }
    }
}
