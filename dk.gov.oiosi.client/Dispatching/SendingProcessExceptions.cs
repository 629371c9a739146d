/*
 * Defines one exception type for each way a send can fail, each with a fixed Danish text after the
 * code. Some constructors add details to the text: the profile name, the timeout, the resend
 * limit, the certificate subject, or the receiver key and document type name. The two endpoint
 * exceptions both read the receiver key through EndpointKey.
 */
namespace dk.gov.oiosi.client.Dispatching
{
    using System;
    using dk.gov.oiosi.communication;
    using dk.gov.oiosi.communication.configuration;
    using dk.gov.oiosi.security;
    using dk.gov.oiosi.xml.xpath;

    // The errors of a SendingProcess. Each message starts with its error code; the causes follow
    // as inner exceptions.

    public class SendingProcessHandlerEmptyDocumentException : Exception
    {
        /// <summary>
        /// For a document that has no content to send.
        /// </summary>
        public SendingProcessHandlerEmptyDocumentException(string errorCode)
            : base(errorCode + ": Dokumentet er tomt.") { }
    }

    public class SendingProcessHandlerNoCertificateSubjectFoundException : Exception
    {
        /// <summary>
        /// For a receiver registration that names no certificate.
        /// </summary>
        public SendingProcessHandlerNoCertificateSubjectFoundException(string errorCode)
            : base(errorCode + ": Modtagerens registrering angiver intet certifikat.") { }
    }

    public class SendingProcessHandlerUnknownEndpointAddressTypeException : Exception
    {
        /// <summary>
        /// For a receiver registration with no address of a known type.
        /// </summary>
        public SendingProcessHandlerUnknownEndpointAddressTypeException(string errorCode)
            : base(errorCode + ": Modtagerens registrering har ingen adresse af en kendt type.") { }
    }

    public class SendingProcessHandlerClosingException : Exception
    {
        /// <summary>
        /// For a send that was cut off because its process was hibernated.
        /// </summary>
        public SendingProcessHandlerClosingException(string errorCode)
            : base(errorCode + ": Afsendelsen blev afbrudt, fordi den blev sat i dvale.") { }
    }

    public class SignatureValidationProofWasNotGeneratedException : Exception
    {
        /// <summary>
        /// For a receiver answer that carried no proof of the signature.
        /// </summary>
        public SignatureValidationProofWasNotGeneratedException(string errorCode)
            : base(errorCode + ": Modtagerens svar gav intet bevis for signaturen.") { }
    }

    public class ServiceContractTModelMissingException : Exception
    {
        public ServiceContractTModelMissingException(Exception innerException, string errorCode)
            : base(errorCode + ": Dokumenttypen har ingen gyldig service contract tModel.", innerException) { }
    }

    public class NoDocumentProfileException : Exception
    {
        /// <summary>
        /// The profile exceptions differ only in how the document's profile is wrong: missing,
        /// given more than once, or empty.
        /// </summary>
        public NoDocumentProfileException(Exception innerException, string errorCode)
            : base(errorCode + ": Dokumentet angiver ingen profil.", innerException) { }
    }

    public class AmbiguousDocumentProfileException : Exception
    {
        public AmbiguousDocumentProfileException(Exception innerException, string errorCode)
            : base(errorCode + ": Dokumentet angiver mere end én profil.", innerException) { }
    }

    public class EmptyDocumentProfileException : Exception
    {
        public EmptyDocumentProfileException(Exception innerException, string errorCode)
            : base(errorCode + ": Dokumentets profil er tom.", innerException) { }
    }

    public class FailedToLookupReceiverOnUddiException : Exception
    {
        /// <summary>
        /// For a failed lookup of the receiver in the registry; the cause is kept as the inner
        /// exception.
        /// </summary>
        public FailedToLookupReceiverOnUddiException(Exception innerException, string errorCode)
            : base(errorCode + ": Opslaget af modtageren i registret fejlede.", innerException) { }
    }

    public class SendingProcessHandlerRequestFailedException : Exception
    {
        public SendingProcessHandlerRequestFailedException(Exception innerException, string errorCode)
            : base(errorCode + ": Afsendelsen til modtageren fejlede.", innerException) { }
    }

    public class PrepareMessageFailedException : Exception
    {
        public PrepareMessageFailedException(Exception innerException, string errorCode)
            : base(errorCode + ": Afsendelsen kunne ikke forberedes.", innerException) { }
    }

    public class DocumentProfileMappingNotFoundException : Exception
    {
        /// <summary>
        /// The profile text is put between quotes exactly as given, so an empty profile shows as
        /// "".
        /// </summary>
        public DocumentProfileMappingNotFoundException(string profile, string errorCode)
            : base(errorCode + ": Profilen \"" + profile + "\" findes ikke i konfigurationens profiler.") { }
    }

    public class SendingProcessHandlerTimedOutException : Exception
    {
        /// <summary>
        /// The timeout arrives as a string and is put into the text as it is, before " timer".
        /// </summary>
        public SendingProcessHandlerTimedOutException(string timeoutInHours, string errorCode)
            : base(errorCode + ": Beskeden blev ikke afsendt inden for tidsgrænsen på " + timeoutInHours + " timer.") { }
    }

    public class SendingProcessHandlerEndpointNotFoundException : Exception
    {
        /// <summary>
        /// The receiver key is read while the base constructor runs, so an exception from that
        /// lookup is thrown in place of this one.
        /// </summary>
        public SendingProcessHandlerEndpointNotFoundException(OiosiMessage message, DocumentTypeConfig documentType, string errorCode)
            : base(errorCode + ": Modtageren " + EndpointKey(message, documentType) + " er ikke registreret til at modtage " + documentType.Name + ".") { }

        internal static string EndpointKey(OiosiMessage message, DocumentTypeConfig documentType)
        {
            // Reads the receiver key from the message XML at the XPath of the document type's
            // endpoint key, using the document type's namespaces, and trims surrounding
            // whitespace. It is internal so that the multi-endpoint exception can name the
            // receiver the same way.
            return DocumentXPathResolver.GetElementValueByXPathNavigator(message.MessageXml, documentType.EndpointType.Key.XPath, documentType.Namespaces).Trim();
        }
    }

    public class SendingProcessHandlerMultiEndpointFoundException : Exception
    {
        public SendingProcessHandlerMultiEndpointFoundException(OiosiMessage message, DocumentTypeConfig documentType, string errorCode)
            : base(errorCode + ": Modtageren " + SendingProcessHandlerEndpointNotFoundException.EndpointKey(message, documentType) + " har flere aktive registreringer af samme type til " + documentType.Name + ".") { }
    }

    public class FailedToFindEndpointCertificate : Exception
    {
        /// <summary>
        /// The subject is dereferenced for its SubjectString, so it must not be null.
        /// </summary>
        public FailedToFindEndpointCertificate(CertificateSubject subject, Exception innerException, string errorCode)
            : base(errorCode + ": Modtagerens certifikat (" + subject.SubjectString + ") blev ikke fundet.", innerException) { }
    }

    public class CertificateRevokedException : Exception
    {
        /// <summary>
        /// One text covers both cases: a certificate that is revoked and one whose status could not
        /// be checked.
        /// </summary>
        public CertificateRevokedException(CertificateSubject subject, string errorCode)
            : base(errorCode + ": Modtagerens certifikat (" + subject.SubjectString + ") er spærret eller kunne ikke kontrolleres.") { }
    }

    public class SendingProcessHandlerRetryExceededException : Exception
    {
        /// <summary>
        /// With a limit of 5 the text reads "mere end 5 gange".
        /// </summary>
        public SendingProcessHandlerRetryExceededException(int maxResendCount, string errorCode)
            : base(errorCode + ": Beskeden er forsøgt gensendt mere end " + maxResendCount + " gange.") { }
    }
}
