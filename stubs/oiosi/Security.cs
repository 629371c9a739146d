// Stands in for the outside dk.gov.oiosi library (namespaces dk.gov.oiosi.security, .security.lookup, .security.ldap,
// .security.oces and .security.revocation), which no registry serves. The LDAP directory and the revocation service
// are not rebuilt: the directory answers from the certificate files under data/certificates in the program's folder,
// and the revocation check looks at the certificate's validity dates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using dk.gov.oiosi.exception;
using dk.gov.oiosi.security.lookup;
using dk.gov.oiosi.security.revocation;

namespace dk.gov.oiosi.security
{
    /// <summary>A certificate subject (distinguished name), with its serial number component.</summary>
    public class CertificateSubject
    {
        public CertificateSubject(string subjectString)
        {
            SubjectString = subjectString;
            foreach (string part in SplitDistinguishedName(subjectString ?? ""))
            {
                int equals = part.IndexOf('=');
                if (equals < 0)
                    continue;
                string name = part.Substring(0, equals).Trim().ToUpperInvariant();
                if (name == "SERIALNUMBER" || name == "OID.2.5.4.5" || name == "2.5.4.5")
                    SerialNumber = part.Substring(equals + 1).Trim().Trim('"');
            }
        }

        public string SubjectString { get; }

        /// <summary>The SERIALNUMBER component (e.g. "CVR:12345678-UID:1234"), null when absent.</summary>
        public string SerialNumber { get; }

        public override string ToString() => SubjectString;

        private static IEnumerable<string> SplitDistinguishedName(string subject)
        {
            var part = new StringBuilder();
            bool quoted = false;
            foreach (char c in subject)
            {
                if (c == '"')
                    quoted = !quoted;
                if (!quoted && (c == ',' || c == '+'))
                {
                    yield return part.ToString();
                    part.Clear();
                }
                else
                {
                    part.Append(c);
                }
            }
            yield return part.ToString();
        }
    }

    public interface ISignatureValidationProof
    {
        string CertificateSubject { get; }
        bool EncryptedMessage { get; }
        DateTime TimeStamp { get; }
        bool UnchangedMessage { get; }
        bool ValidCertificate { get; }
        bool ValidSignature { get; }
    }

    /// <summary>What the sender could prove about an exchange; kept with the message (XmlSerializer).</summary>
    public class SignatureValidationProof : ISignatureValidationProof
    {
        public string CertificateSubject { get; set; }
        public bool EncryptedMessage { get; set; }
        public DateTime TimeStamp { get; set; }
        public bool UnchangedMessage { get; set; }
        public bool ValidCertificate { get; set; }
        public bool ValidSignature { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public bool Completed { get; private set; }

        public void SetCompleted()
        {
            Completed = true;
        }
    }

    public class RootCertificateCollectionConfig
    {
        public List<RootCertificateLocation> RootCertificateCollection { get; set; } = new List<RootCertificateLocation>();
    }

    public class RootCertificateLocation
    {
        public StoreLocation StoreLocation { get; set; } = StoreLocation.LocalMachine;
        public StoreName StoreName { get; set; } = StoreName.Root;
        public string SerialNumber { get; set; } = "";
    }

    /// <summary>Finds a certificate in the X509 store by its serial number.</summary>
    public class CertificateLoader
    {
        public X509Certificate2 GetCertificateFromCertificateStoreInformation(CertificateStoreIdentification identification)
        {
            return Find(identification.StoreLocation, identification.StoreName, identification.SerialNumber);
        }

        public X509Certificate2 GetCertificateFromStore(RootCertificateLocation location)
        {
            return Find(location.StoreLocation, location.StoreName, location.SerialNumber);
        }

        private static X509Certificate2 Find(StoreLocation storeLocation, StoreName storeName, string serialNumber)
        {
            var store = new X509Store(storeName, storeLocation);
            store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
            List<X509Certificate2> found;
            try
            {
                string wanted = NormalizeSerialNumber(serialNumber);
                found = store.Certificates.Cast<X509Certificate2>()
                    .Where(c => wanted != "" && NormalizeSerialNumber(c.SerialNumber) == wanted).ToList();
            }
            finally
            {
                store.Close();
            }

            var keywords = new Dictionary<string, string>
            {
                { "serialNumber", serialNumber }, { "storeLocation", storeLocation.ToString() }, { "storeName", storeName.ToString() },
                { "count", found.Count.ToString() }
            };
            if (found.Count == 0)
                throw new CertificateLoaderCertificateNotFoundException(keywords, "E-REF09006");
            if (found.Count > 1)
                throw new CertificateLoaderMultipleCertificatesFoundException(keywords, "E-REF09007");
            return found[0];
        }

        private static string NormalizeSerialNumber(string serialNumber)
        {
            return new string((serialNumber ?? "").Where(Uri.IsHexDigit).ToArray()).ToUpperInvariant().TrimStart('0');
        }
    }

    public class CertificateLoaderCertificateNotFoundException : MainException
    {
        public CertificateLoaderCertificateNotFoundException(Dictionary<string, string> keywords, string errorCode) : base(Texts.Manager, keywords, errorCode)
        {
        }
    }

    public class CertificateLoaderMultipleCertificatesFoundException : MainException
    {
        public CertificateLoaderMultipleCertificatesFoundException(Dictionary<string, string> keywords, string errorCode) : base(Texts.Manager, keywords, errorCode)
        {
        }
    }
}

namespace dk.gov.oiosi.security.lookup
{
    public interface ICertificateLookup
    {
        X509Certificate2 GetCertificate(CertificateSubject subject);
    }

    /// <summary>Where a certificate lives: store location, store name and serial number.</summary>
    public class CertificateStoreIdentification
    {
        public CertificateStoreIdentification()
        {
        }

        public CertificateStoreIdentification(StoreLocation storeLocation, StoreName storeName, string serialNumber)
        {
            StoreLocation = storeLocation;
            StoreName = storeName;
            SerialNumber = serialNumber;
        }

        public StoreLocation StoreLocation { get; set; } = StoreLocation.CurrentUser;
        public StoreName StoreName { get; set; } = StoreName.My;
        public string SerialNumber { get; set; } = "";
    }
}

namespace dk.gov.oiosi.security.ldap
{
    public class LdapLookupFactory
    {
        public ICertificateLookup CreateLdapLookupClient()
        {
            return new CertificateFileLookup(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "certificates"));
        }
    }

    /// <summary>The directory: the certificate (public part) whose subject has the asked-for serial number.</summary>
    internal class CertificateFileLookup : ICertificateLookup
    {
        private readonly string directory;

        public CertificateFileLookup(string directory)
        {
            this.directory = directory;
        }

        public X509Certificate2 GetCertificate(CertificateSubject subject)
        {
            foreach (string file in Directory.GetFiles(directory, "*.cer").OrderBy(f => f, StringComparer.Ordinal))
            {
                var certificate = new X509Certificate2(file);
                string serialNumber = new CertificateSubject(certificate.Subject).SerialNumber;
                if (serialNumber != null && serialNumber == subject.SerialNumber)
                    return certificate;
            }
            throw new CertificateNotFoundInDirectoryException(new Dictionary<string, string> { { "serialNumber", subject.SerialNumber } }, "E-REF09008");
        }
    }

    public class CertificateNotFoundInDirectoryException : MainException
    {
        public CertificateNotFoundInDirectoryException(Dictionary<string, string> keywords, string errorCode) : base(Texts.Manager, keywords, errorCode)
        {
        }
    }
}

namespace dk.gov.oiosi.security.oces
{
    public class OcesX509Certificate
    {
        public OcesX509Certificate(X509Certificate2 certificate)
        {
            Certificate = certificate ?? throw new ArgumentNullException(nameof(certificate), "E-REF09014: the certificate is null");
            Subject = new CertificateSubject(certificate.Subject);
        }

        public X509Certificate2 Certificate { get; }

        public CertificateSubject Subject { get; }

        public RevocationCheckInfo CheckRevocationStatus(IRevocationLookup revocationLookup)
        {
            return revocationLookup.CheckCertificate(Certificate);
        }
    }
}

namespace dk.gov.oiosi.security.revocation
{
    public enum RevocationCheckStatus
    {
        CheckOk,
        NotYetValid,
        Expired
    }

    public class RevocationCheckInfo
    {
        public RevocationCheckInfo(RevocationCheckStatus status)
        {
            RevocationCheckStatus = status;
        }

        public RevocationCheckStatus RevocationCheckStatus { get; }
    }

    public interface IRevocationLookup
    {
        RevocationCheckInfo CheckCertificate(X509Certificate2 certificate);
    }

    public class RevocationLookupFactory
    {
        public IRevocationLookup CreateRevocationLookupClient()
        {
            return new ValidityPeriodRevocationLookup();
        }
    }

    /// <summary>The revocation service: a certificate is in order while now lies within its validity dates.</summary>
    internal class ValidityPeriodRevocationLookup : IRevocationLookup
    {
        public RevocationCheckInfo CheckCertificate(X509Certificate2 certificate)
        {
            DateTime now = DateTime.Now;
            // A certificate that its issuer has revoked, but whose validity dates still cover now,
            // gets CheckOk here. A revocation check that asks the issuer's revocation list or OCSP
            // service would report it as revoked.
            RevocationCheckStatus status = now < certificate.NotBefore ? RevocationCheckStatus.NotYetValid
                : now > certificate.NotAfter ? RevocationCheckStatus.Expired
                : RevocationCheckStatus.CheckOk;
            return new RevocationCheckInfo(status);
        }
    }
}
