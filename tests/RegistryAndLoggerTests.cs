/*
 * Tests the per-user registry settings and the log folder on the real machine, not on copies. It
 * checks that the client id is created, stored and reused, how switch and text values are read,
 * and that the logger writes files and cleans up old ones. Cached private static state is cleared
 * through reflection so that a result from an earlier call cannot hide the code under test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using dk.zenlalin.common;
using Microsoft.Win32;
using Xunit;

namespace tests
{
    /// <summary>The per-user settings under HKCU\Software\Zenlalin\Klient and the log folder.</summary>
    public class RegistryAndLoggerTests
    {
        private const string KeyPath = @"Software\Zenlalin\Klient";

        [Fact]
        public void ClientIdIsCreatedOnceStoredAndReused()
        {
            // Clearing the cached _clientId and deleting the stored ClientId value forces
            // GetClientId to create a new id instead of returning one from an earlier run.
            typeof(GatewayClient).GetField("_clientId", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Registry.CurrentUser.CreateSubKey(KeyPath).DeleteValue("ClientId", false);

            var id = GatewayClient.GetClientId();

            Assert.True(Guid.TryParse(id, out _));
            Assert.Equal(id, Registry.CurrentUser.OpenSubKey(KeyPath).GetValue("ClientId"));
            // With the cache cleared again, the second call has to read the id back from the
            // registry; getting the same id shows it is reused and not generated again.
            typeof(GatewayClient).GetField("_clientId", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Assert.Equal(id, GatewayClient.GetClientId());
        }

        [Fact]
        public void RegistrySwitchesAreOnOnlyForOneAndTextsAreTrimmed()
        {
            using var key = Registry.CurrentUser.CreateSubKey(KeyPath);
            try
            {
                key.SetValue("DisableConfigurationForm", "1");
                // A value of "true" still reads as off.
                key.SetValue("ForceAutoSendOnInsert", "true");
                key.SetValue("License", "  ABC-123 ");
                Assert.True(RegistryChecker.DisableConfigurationForm());
                Assert.False(RegistryChecker.ForceAutoSendOnInsert());
                // This switch is not written by the test, and it reads as off.
                Assert.False(RegistryChecker.IgnoreCheckUniqueProcess());
                // The licence text is trimmed and lowercased: "  ABC-123 " comes back as
                // "abc-123".
                Assert.Equal("abc-123", RegistryChecker.License());
                Assert.Null(RegistryChecker.InsertDirectory());
            }
            finally
            {
                // DeleteValue is called with throwOnMissing set to false, and only on the values
                // this test wrote, so the key and any other values stay.
                foreach (var name in new[] { "DisableConfigurationForm", "ForceAutoSendOnInsert", "License" })
                    key.DeleteValue(name, false);
            }
        }

        [Fact]
        public void LoggerWritesUnderAppDataAndItsCleanupRemovesFilesOlderThanThirtyDays()
        {
            Assert.StartsWith(Environment.GetEnvironmentVariable("APPDATA"), ZenlalinLogger.LoggingDirectory);
            var old = Path.Combine(ZenlalinLogger.LoggingDirectory, "old.log");
            File.WriteAllText(old, "old");
            // Setting the file 31 days back puts it past the thirty-day limit named by this test.
            File.SetLastWriteTimeUtc(old, DateTime.UtcNow.AddDays(-31));

            ZenlalinLogger.WriteFile("test-prefix", new[] { "first", "second" });
            // CleanupOldLog is private and static, so it is invoked through reflection with no
            // target and no arguments.
            typeof(ZenlalinLogger).GetMethod("CleanupOldLog", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            var files = Directory.GetFiles(ZenlalinLogger.LoggingDirectory);
            Assert.DoesNotContain(old, files);
            // Log file names carry their prefix between dashes; the test reads the last matching
            // file in the listing.
            Assert.Contains("first", File.ReadAllText(files.Last(f => f.Contains("-test-prefix-"))));
            // The cleanup writes its own log under the "logger-cleanup" prefix, and that log names
            // the removed file by its full path.
            Assert.Contains(files, f => f.Contains("-logger-cleanup-") && File.ReadAllText(f).Contains(old));
        }
    }
}
