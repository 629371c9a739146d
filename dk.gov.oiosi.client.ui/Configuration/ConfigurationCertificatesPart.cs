using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using dk.gov.oiosi.client.configuration;
using dk.gov.oiosi.client.controls.certificate;
using dk.gov.oiosi.exception;
using dk.gov.oiosi.extension.wcf.EmailTransport;
using dk.gov.oiosi.security.lookup;

namespace dk.gov.oiosi.client.ui.Configuration
{
    /// <summary>
    /// The certificate part of the configuration: the send certificate (function signature),
    /// chosen among the personal certificates of the X509 store.
    /// </summary>
    public class ConfigurationCertificatesPart : UserControl
    {
        // The personal stores the send certificate may be chosen from.
        private static readonly StoreLocation[] StoreLocations = { StoreLocation.CurrentUser, StoreLocation.LocalMachine };

        private EmailTransportUserConfig _emailTransportUserConfig;
        private List<UiCertificate> _certificates = new List<UiCertificate>();

        private Label lblSendCertificate;
        private CertificateComboBox certificateComboBox;

        public ConfigurationCertificatesPart()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the configured send certificate and the certificates of the store, and fills the
        /// combo box with them. Errors of the configuration go to the handler.
        /// </summary>
        public void Populate(AsyncMainExceptionThrownHandler asyncMainExceptionThrownHandler)
        {
            try
            {
                _emailTransportUserConfig = ConfigurationHandlerClient.GetConfigurationSection<EmailTransportUserConfig>();
                var sendCertificate = _emailTransportUserConfig.SendCertificate ?? new CertificateStoreIdentification();

                _certificates = new List<UiCertificate>();
                foreach (var storeLocation in StoreLocations)
                {
                    var store = new X509Store(StoreName.My, storeLocation);
                    store.Open(OpenFlags.ReadOnly);
                    try
                    {
                        foreach (var certificate in store.Certificates)
                            _certificates.Add(new UiCertificate(certificate, storeLocation, StoreName.My));
                    }
                    finally
                    {
                        store.Close();
                    }
                }

                certificateComboBox.SetCertificates(_certificates, sendCertificate);
                certificateComboBox.SetSelectedCertificate(sendCertificate);
            }
            catch (MainException mainException)
            {
                asyncMainExceptionThrownHandler(this, mainException);
            }
        }

        /// <summary>
        /// Checks the configured send certificate against the store.
        /// </summary>
        /// <param name="days">How many days the certificate must at least be valid.</param>
        /// <param name="uiCertificate">The configured certificate; null when it is not in the store or none is configured.</param>
        /// <param name="error">True when the certificate has expired; false when it only expires within <paramref name="days"/>.</param>
        /// <returns>True when the certificate is valid for more than <paramref name="days"/> days, or when no send certificate is configured or it is not in the store (nothing to check here: sending reports a missing certificate).</returns>
        public bool IsCertificateOkay(int days, out UiCertificate uiCertificate, out bool error)
        {
            uiCertificate = null;
            error = false;

            var sendCertificate = _emailTransportUserConfig?.SendCertificate;
            if (string.IsNullOrEmpty(sendCertificate?.SerialNumber))
                return true;

            uiCertificate = _certificates.FirstOrDefault(c =>
                string.Equals(c.SerialNumber, sendCertificate.SerialNumber, StringComparison.OrdinalIgnoreCase) &&
                c.StoreLocation == sendCertificate.StoreLocation && c.StoreName == sendCertificate.StoreName);
            if (uiCertificate == null)
                return true;

            var notAfter = uiCertificate.Certificate.Certificate.NotAfter;
            if (notAfter <= DateTime.Now)
            {
                error = true;
                return false;
            }

            return notAfter > DateTime.Now.AddDays(days);
        }

        /// <summary>
        /// Saves the chosen certificate in the section that sending reads. No choice leaves the setting as it is.
        /// </summary>
        public void Save()
        {
            var selected = certificateComboBox.SelectedCertificate;
            if (selected == null)
                return;
            _emailTransportUserConfig.SendCertificate =
                new CertificateStoreIdentification(selected.StoreLocation, selected.StoreName, selected.SerialNumber);
            ConfigurationHandlerClient.SaveConfigurationSection(_emailTransportUserConfig);
        }

        private void InitializeComponent()
        {
            this.lblSendCertificate = new Label();
            this.certificateComboBox = new CertificateComboBox();
            this.SuspendLayout();
            // 
            // lblSendCertificate
            // 
            this.lblSendCertificate.Dock = DockStyle.Left;
            this.lblSendCertificate.Name = "lblSendCertificate";
            this.lblSendCertificate.Size = new Size(110, 24);
            this.lblSendCertificate.TextAlign = ContentAlignment.MiddleLeft;
            this.lblSendCertificate.TabIndex = 0;
            this.lblSendCertificate.Text = "Funktionssignatur:";
            // 
            // certificateComboBox
            // 
            this.certificateComboBox.Dock = DockStyle.Fill;
            this.certificateComboBox.Name = "certificateComboBox";
            this.certificateComboBox.TabIndex = 1;
            // 
            // ConfigurationCertificatesPart
            // 
            this.Controls.Add(this.certificateComboBox);
            this.Controls.Add(this.lblSendCertificate);
            this.Name = "ConfigurationCertificatesPart";
            this.Size = new Size(430, 24);
            this.ResumeLayout(false);
        }
    }
}
