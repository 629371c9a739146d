using System;
using System.Configuration;
using System.Diagnostics;
using System.Windows.Forms;
using dk.zenlalin.common;
using Flurl;
using Flurl.Http;

namespace dk.gov.oiosi.client.ui.Update
{
    /// <summary>
    /// Asks the gateway which version of the client has been released, and shows the new-version
    /// window when that is newer than this one. Runs on its own thread at start.
    /// </summary>
    public class UpdateCheck
    {
        private readonly Form _mainForm;

        /// <param name="mainForm">The window that owns the new-version window.</param>
        public UpdateCheck(Form mainForm)
        {
            _mainForm = mainForm;
        }

        /// <summary>
        /// The released version is the text answered at the path of the UpdateCheckPath setting on
        /// the gateway (GATEWAY_BASEURL). No answer, an answer that is not a version, or a version
        /// that is not newer shows nothing.
        /// </summary>
        public void ShowNewVersionFormIfNewVersionHasBeenReleased()
        {
            try
            {
                // As GatewayClient does, only the scheme, host and port of GATEWAY_BASEURL are used.
                var answer = Environment.GetEnvironmentVariable("GATEWAY_BASEURL").RemovePath()
                    .AppendPathSegment(ConfigurationManager.AppSettings["UpdateCheckPath"])
                    .GetStringAsync().Result;
                var currentVersion = Normalize(new Version(VersionHelper.AssemblyVersion));
                if (!Version.TryParse(answer.Trim(), out var releasedVersion) || Normalize(releasedVersion) <= currentVersion)
                    return;

                // Not modal: the check runs while the start's progress dialog is up, and a dialog
                // nested in that one keeps it from closing under Mono.
                _mainForm.Invoke((MethodInvoker)delegate
                {
                    var newVersionForm = new NewVersionForm(releasedVersion.ToString(), VersionHelper.AssemblyVersion);
                    newVersionForm.Show(_mainForm);
                });
            }
            catch (Exception e)
            {
                Trace.WriteLine("Update check failed: " + e.Message);
            }
        }

        /// <summary>
        /// Missing parts count as 0, so "4.2.6" and "4.2.6.0" are the same version.
        /// </summary>
        private static Version Normalize(Version version)
        {
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
        }
    }
}
