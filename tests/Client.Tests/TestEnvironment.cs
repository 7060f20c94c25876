using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in's objects and frame loop are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Client.Tests
{
    /// <summary>
    /// Points the program's persistent data folder at a folder of this test run, before any test.
    /// </summary>
    internal static class TestEnvironment
    {
        [ModuleInitializer]
        internal static void Initialize()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "client-tests-" + Guid.NewGuid().ToString("N")));
        }
    }
}
