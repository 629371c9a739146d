// Stands in for the outside dk.gov.oiosi library (namespaces dk.gov.oiosi.extension.wcf.EmailTransport and
// dk.gov.oiosi.extension.wcf.Interceptor.Validation.Schema / .Schematron), which no registry serves.
using System;
using dk.gov.oiosi.exception;
using dk.gov.oiosi.security.lookup;

namespace dk.gov.oiosi.extension.wcf.EmailTransport
{
    public class EmailTransportUserConfig
    {
        /// <summary>The sender's (function) certificate in the X509 store; an empty serial number means none chosen.</summary>
        public CertificateStoreIdentification SendCertificate { get; set; } = new CertificateStoreIdentification();
    }
}

namespace dk.gov.oiosi.extension.wcf.Interceptor.Validation.Schema
{
    public class SchemaValidateDocumentFailedException : MainException
    {
        public SchemaValidateDocumentFailedException(Exception innerException, string errorCode)
            : base(Texts.Manager, innerException, errorCode)
        {
        }
    }
}

namespace dk.gov.oiosi.extension.wcf.Interceptor.Validation.Schematron
{
    public class SchematronValidateDocumentFailedException : MainException
    {
        public SchematronValidateDocumentFailedException(Exception innerException, string errorCode)
            : base(Texts.Manager, innerException, errorCode)
        {
        }
    }
}
