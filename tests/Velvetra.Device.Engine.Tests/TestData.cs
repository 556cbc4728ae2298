using System;
using System.IO;
using UnityEngine;
using Xunit;

// The device managers share static state (ManagerHelper, EvritroConstants, the data folder): run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Velvetra.Device.Engine.Tests
{
    internal static class TestData
    {
        /// <summary>Points Application.persistentDataPath at a fresh folder of this test run.</summary>
        public static string Folder()
        {
            // The process id keeps parallel test runs apart; all tests of one run share this
            // folder.
            string folder = Path.Combine(Path.GetTempPath(), "velvetra-tests-" + Environment.ProcessId);
            Environment.SetEnvironmentVariable(Application.DataPathVariable, folder);
            return Application.persistentDataPath;
        }
    }
}
