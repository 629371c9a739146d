/*
 * Checks that the update check at start opens NewVersionForm only when the version the gateway
 * reports is newer than this client's version. Each check runs in a separate application domain
 * that reads the client's own config file. There, on an STA thread, Flurl's HttpTest answers the
 * latest-version call and the test lists the windows that opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using dk.gov.oiosi.client.ui.Update;
using Flurl.Http.Testing;
using Xunit;

namespace tests
{
    /// <summary>The update check at start; Flurl's HttpTest answers in the gateway's place.</summary>
    public class UpdateCheckTests
    {
        [Fact]
        public void NewVersionWindowShowsOnlyForAReleasedVersionNewerThanThisOne()
        {
            // This client is version 4.2.6 (VersionHelper.AssemblyVersion).
            Environment.SetEnvironmentVariable("GATEWAY_BASEURL", "http://gateway.test/any/path");
            Assert.Empty(WindowsShownByCheck("4.2.6.0"));
            // A text that does not parse as a version opens no window.
            Assert.Empty(WindowsShownByCheck("ikke en version"));
            // Compared as numbers: 10 > 2.
            Assert.Equal(new[] { "NewVersionForm" }, WindowsShownByCheck("4.10.0"));
        }

        /// <summary>
        /// Runs the check in an application domain that reads the client's own config file (its
        /// UpdateCheckPath setting), as the program does.
        /// </summary>
        private static string[] WindowsShownByCheck(string releasedVersion)
        {
            // The new domain shares this base directory but reads the config file of the assembly
            // that holds UpdateCheck.
            var setup = new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = typeof(UpdateCheck).Assembly.Location + ".config"
            };
            var domain = AppDomain.CreateDomain("client", null, setup);
            try
            {
                // ClientUpdateCheck derives from MarshalByRefObject, so the returned value is a
                // proxy and WindowsShown runs inside the new domain; the environment variable is
                // process-wide, so that domain sees it as well.
                var check = (ClientUpdateCheck)domain.CreateInstanceAndUnwrap(typeof(ClientUpdateCheck).Assembly.FullName, typeof(ClientUpdateCheck).FullName);
                return check.WindowsShown(releasedVersion);
            }
            finally
            {
                // Unloading in finally removes the domain even when an assert inside it fails.
                AppDomain.Unload(domain);
            }
        }

        public class ClientUpdateCheck : MarshalByRefObject
        {
            public string[] WindowsShown(string releasedVersion)
            {
                return TestSupport.RunOnSta(() =>
                {
                    using var http = new HttpTest();
                    // Every HTTP call made in this scope gets releasedVersion as its response
                    // body.
                    http.RespondWith(releasedVersion);
                    using var mainForm = new Form();
                    // Invoke needs the window's handle.
                    _ = mainForm.Handle;

                    new UpdateCheck(mainForm).ShowNewVersionFormIfNewVersionHasBeenReleased();

                    var shown = Application.OpenForms.OfType<NewVersionForm>().ToList();
                    // The forms are closed so they do not stay open for the next check.
                    shown.ForEach(form => form.Close());
                    // The request goes to the host of GATEWAY_BASEURL with "/any/path" dropped,
                    // exactly once.
                    http.ShouldHaveCalled("http://gateway.test/api/latest-version").Times(1);
                    // Only the names are returned, as a string array that can cross back from the
                    // other domain.
                    return shown.Select(form => form.Name).ToArray();
                });
            }
        }
    }
}
