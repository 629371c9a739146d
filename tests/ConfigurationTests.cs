using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using dk.gov.oiosi.client.configuration;
using dk.gov.oiosi.client.controls.certificate;
using dk.gov.oiosi.client.ui.Configuration;
using dk.gov.oiosi.configuration;
using dk.gov.oiosi.extension.wcf.EmailTransport;
using dk.gov.oiosi.security;
using dk.gov.oiosi.security.lookup;
using Xunit;

namespace tests
{
    /// <summary>
    /// The configuration window and the send-certificate check (issue 9), with two certificates
    /// (valid until 2045, expired in 2021; tests/data/configuration) in CurrentUser/My.
    /// </summary>
    public class ConfigurationTests : IDisposable
    {
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "klient-configuration-tests-" + Guid.NewGuid().ToString("N"));
        private readonly X509Certificate2 _valid = new X509Certificate2(DataFile("valid.cer"));
        private readonly X509Certificate2 _expired = new X509Certificate2(DataFile("expired.cer"));

        public ConfigurationTests()
        {
            Directory.CreateDirectory(_directory);
            ConfigurationHandler.ConfigurationFile = Path.Combine(_directory, "Configuration.xml");
            ChangeStore(store => store.AddRange(new X509Certificate2Collection(new[] { _valid, _expired })));
        }

        public void Dispose()
        {
            ChangeStore(store => store.RemoveRange(new X509Certificate2Collection(new[] { _valid, _expired })));
            Directory.Delete(_directory, true);
        }

        [Fact]
        public void ChosenCertificateIsSavedAndReadBackWhereSendingReadsIt()
        {
            var insertDirectory = Path.Combine(_directory, "insert");
            var result = RunOnSta(() =>
            {
                using var form = new ConfigurationForm();
                form.Populate((sender, e) => throw e);
                form.Shown += (sender, e) =>
                {
                    Find<CertificateComboBox>(form, "certificateComboBox").SetSelectedCertificate(
                        new CertificateStoreIdentification(StoreLocation.CurrentUser, StoreName.My, _valid.SerialNumber));
                    Find<TextBox>(form, "txtInsertDirectory").Text = insertDirectory;
                    Find<Button>(form, "btnOk").PerformClick();
                };
                return form.ShowDialog();
            });

            Assert.Equal(DialogResult.OK, result);
            // Setting the file drops the cached sections: what follows is read from the file.
            ConfigurationHandler.ConfigurationFile = ConfigurationHandler.ConfigurationFile;
            var sendCertificate = ConfigurationHandlerClient.GetConfigurationSection<EmailTransportUserConfig>().SendCertificate;
            Assert.Equal(_valid.Thumbprint, new CertificateLoader().GetCertificateFromCertificateStoreInformation(sendCertificate).Thumbprint);
            Assert.Equal(insertDirectory, ConfigurationHandlerClient.GetConfigurationSection<RaspMessageStoreConfiguration>()
                .TimedFileListenerConfigurations.Single().ListenDirectory.FullName);
        }

        [Fact]
        public void IsCertificateOkayTellsValidExpiringAndExpiredApart()
        {
            Assert.True(IsCertificateOkay(_valid, 14, out var certificate, out var error));
            Assert.False(error);
            Assert.Equal(_valid.SerialNumber, certificate.SerialNumber);

            // Valid, but not for as many days as asked for: a warning, not an error.
            var daysLeft = (int)(_valid.NotAfter - DateTime.Now).TotalDays;
            Assert.False(IsCertificateOkay(_valid, daysLeft + 1, out certificate, out error));
            Assert.False(error);
            Assert.Equal(_valid.SerialNumber, certificate.SerialNumber);

            Assert.False(IsCertificateOkay(_expired, 14, out certificate, out error));
            Assert.True(error);
            Assert.Equal(_expired.SerialNumber, certificate.SerialNumber);
        }

        private static bool IsCertificateOkay(X509Certificate2 sendCertificate, int days, out UiCertificate certificate, out bool error)
        {
            ConfigurationHandlerClient.SaveConfigurationSection(new EmailTransportUserConfig
            {
                SendCertificate = new CertificateStoreIdentification(StoreLocation.CurrentUser, StoreName.My, sendCertificate.SerialNumber)
            });
            var part = new ConfigurationCertificatesPart();
            part.Populate((sender, e) => throw e);
            return part.IsCertificateOkay(days, out certificate, out error);
        }

        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        private static void ChangeStore(Action<X509Store> change)
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            change(store);
            store.Close();
        }

        private static string DataFile(string name, [CallerFilePath] string sourceFile = "") =>
            Path.Combine(Path.GetDirectoryName(sourceFile), "data", "configuration", name);

        /// <summary>Runs UI code on its own STA thread and returns its result (or rethrows its exception).</summary>
        internal static T RunOnSta<T>(Func<T> function)
        {
            T result = default;
            Exception exception = null;
            var thread = new Thread(() =>
            {
                try
                {
                    result = function();
                }
                catch (Exception e)
                {
                    exception = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (exception != null)
                throw new AggregateException(exception);
            return result;
        }
    }
}
