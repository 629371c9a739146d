using System.Security.Cryptography.X509Certificates;
using dk.gov.oiosi.security.oces;

namespace dk.gov.oiosi.client.controls.certificate
{
    /// <summary>
    /// A certificate from the X509 store as the certificate combo box lists it: the certificate,
    /// the text shown for it, and where it lives (store location, store name, serial number).
    /// </summary>
    public class UiCertificate
    {
        public UiCertificate(X509Certificate2 certificate, StoreLocation storeLocation, StoreName storeName)
        {
            Certificate = new OcesX509Certificate(certificate);
            // The subject's common name, e.g. "Firma A/S - Funktionssignatur".
            DisplayString = certificate.GetNameInfo(X509NameType.SimpleName, false);
            SerialNumber = certificate.SerialNumber;
            StoreLocation = storeLocation;
            StoreName = storeName;
        }

        public OcesX509Certificate Certificate { get; }

        public string DisplayString { get; }

        public string SerialNumber { get; }

        public StoreLocation StoreLocation { get; }

        public StoreName StoreName { get; }

        /// <summary>
        /// The combo box is sorted by the items' text, so the list follows the display string.
        /// </summary>
        public override string ToString()
        {
            return DisplayString;
        }
    }
}
