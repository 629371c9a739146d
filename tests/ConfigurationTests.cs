/*
 * Each test gets its own temporary folder and configuration file, and the constructor adds a test
 * certificate to the current user's personal store; Dispose removes the certificate and deletes
 * the folder. The test opens the configuration window through RunOnSta and acts once the window is
 * shown: it draws the certificate list with no item, picks the certificate and an insert folder,
 * and clicks OK. It then reloads the configuration from the file and checks that the send
 * certificate and the listener folder hold what was chosen. DrawWithoutItem calls the list's
 * private draw handler by reflection and collects any message box that opens meanwhile, so the
 * test can require that none appears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using dk.gov.oiosi.client.configuration;
using dk.gov.oiosi.client.controls.certificate;
using dk.gov.oiosi.client.ui.Configuration;
using dk.gov.oiosi.configuration;
using dk.gov.oiosi.extension.wcf.EmailTransport;
using dk.gov.oiosi.security;
using dk.gov.oiosi.security.lookup;
using Xunit;
using static tests.TestSupport;

namespace tests
{
    /// <summary>
    /// The configuration window, with a certificate (valid until 2045, tests/data/configuration) in CurrentUser/My.
    /// </summary>
    public class ConfigurationTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID in the folder name means separate test runs do not share a configuration
        /// file or an insert folder.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "klient-configuration-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The certificate's SerialNumber selects it in the combo box, and its Thumbprint is what
        /// the test compares after the reload.
        /// </summary>
        private readonly X509Certificate2 _valid = new X509Certificate2(DataFile("configuration", "valid.cer"));

        public ConfigurationTests()
        {
            Directory.CreateDirectory(_directory);
            // This is set before any window reads the configuration, so everything the form saves
            // goes into the temporary folder.
            ConfigurationHandler.ConfigurationFile = Path.Combine(_directory, "Configuration.xml");
            // The certificate must be in CurrentUser/My because the test selects it in the combo
            // box by that location, that store and its serial number.
            ChangeStore(store => store.Add(_valid));
        }

        public void Dispose()
        {
            // Removes the same certificate object the constructor added. The true argument deletes
            // the folder recursively, including the saved Configuration.xml.
            ChangeStore(store => store.Remove(_valid));
            Directory.Delete(_directory, true);
        }

        [Fact]
        public void ChosenCertificateIsSavedAndReadBackWhereSendingReadsIt()
        {
            var insertDirectory = Path.Combine(_directory, "insert");
            List<string> boxes = null;
            // RunOnSta returns what the lambda returns, which here is the dialog result.
            var result = RunOnSta(() =>
            {
                using var form = new ConfigurationForm();
                // The error handler rethrows, so a failure while populating the form fails the
                // test instead of being ignored.
                form.Populate((sender, e) => throw e);
                // ShowDialog blocks until the form closes, so the steps are attached to Shown,
                // which runs once the dialog is displayed; clicking OK closes the form and lets
                // ShowDialog return.
                form.Shown += (sender, e) =>
                {
                    // This runs before a certificate is chosen, so it exercises the draw path for
                    // an empty selection.
                    boxes = DrawWithoutItem(form);
                    Find<CertificateComboBox>(form, "certificateComboBox").SetSelectedCertificate(
                        new CertificateStoreIdentification(StoreLocation.CurrentUser, StoreName.My, _valid.SerialNumber));
                    Find<TextBox>(form, "txtInsertDirectory").Text = insertDirectory;
                    Find<Button>(form, "btnOk").PerformClick();
                };
                return form.ShowDialog();
            });

            Assert.Equal(DialogResult.OK, result);
            // Drawing item -1 must not have opened any message box.
            Assert.Empty(boxes);
            // Setting the file drops the cached sections: what follows is read from the file.
            ConfigurationHandler.ConfigurationFile = ConfigurationHandler.ConfigurationFile;
            // The saved certificate reference is resolved back to a certificate through
            // CertificateLoader, and the thumbprints must match.
            var sendCertificate = ConfigurationHandlerClient.GetConfigurationSection<EmailTransportUserConfig>().SendCertificate;
            Assert.Equal(_valid.Thumbprint, new CertificateLoader().GetCertificateFromCertificateStoreInformation(sendCertificate).Thumbprint);
            // Single requires exactly one timed file listener, and its folder must be the insert
            // folder chosen in the form.
            Assert.Equal(insertDirectory, ConfigurationHandlerClient.GetConfigurationSection<RaspMessageStoreConfiguration>()
                .TimedFileListenerConfigurations.Single().ListenDirectory.FullName);
        }

        /// <summary>
        /// The true argument searches all nested controls, and Single throws when the name matches
        /// no control or several, so a renamed control fails the test.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// Draws the certificate list's item -1 (no item), as Windows does for an empty selection, and returns the
        /// texts of the boxes that opened meanwhile (each is closed).
        /// </summary>
        private static List<string> DrawWithoutItem(Form form)
        {
            var boxes = new List<string>();
            // A WinForms timer ticks on the UI thread. A modal box opened by the draw handler runs
            // its own message loop, so the tick still fires every 200 ms, closes the box and lets
            // the reflected call return.
            using var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                // ToList copies the open forms first, because closing a form changes
                // Application.OpenForms while the loop walks it.
                foreach (var box in Application.OpenForms.Cast<Form>().Where(open => open != form).ToList())
                {
                    boxes.Add(box.Text);
                    box.Close();
                }
            };
            timer.Start();
            var combo = Find<CertificateComboBox>(form, "certificateComboBox");
            using var graphics = combo.CreateGraphics();
            // Index -1 is what Windows passes when there is no item to draw. The handler is given
            // the inner cbCertificates combo box as its sender, with the outer control's font and
            // client area.
            typeof(CertificateComboBox).GetMethod("CbCertificates_DrawItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo,
                new object[] { Find<ComboBox>(combo, "cbCertificates"), new DrawItemEventArgs(graphics, combo.Font, combo.ClientRectangle, -1, DrawItemState.None) });
            return boxes;
        }

        private static void ChangeStore(Action<X509Store> change)
        {
            // The store is opened for writing because both Add and Remove change it.
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            change(store);
            store.Close();
        }
    }
}
