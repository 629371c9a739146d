// Stands in for the outside dk.gov.oiosi library (namespace dk.gov.oiosi.exception), which no registry serves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace dk.gov.oiosi.exception
{
    /// <summary>
    /// Base of the library's exceptions: the message is the text the given resource manager holds under the
    /// exception's full type name with dots as underscores, its {keyword} (or {0}, {1}, ...) placeholders filled.
    /// </summary>
    public class MainException : Exception
    {
        public MainException(ResourceManager resourceManager, Dictionary<string, string> keywords, Exception innerException, string errorCode)
            : base(null, innerException)
        {
            Keywords = keywords ?? new Dictionary<string, string>();
            _message = BuildMessage(resourceManager);
        }

        public MainException(ResourceManager resourceManager, Dictionary<string, string> keywords, string errorCode)
            : this(resourceManager, keywords, null, errorCode)
        {
        }

        public MainException(ResourceManager resourceManager, Exception innerException, string errorCode)
            : this(resourceManager, null, innerException, errorCode)
        {
        }

        public MainException(ResourceManager resourceManager, string errorCode)
            : this(resourceManager, null, null, errorCode)
        {
        }

        private readonly string _message;

        public Dictionary<string, string> Keywords { get; }

        public override string Message => _message;

        private string BuildMessage(ResourceManager resourceManager)
        {
            string key = GetType().FullName.Replace('.', '_');
            string text = null;
            try
            {
                text = resourceManager?.GetString(key, CultureInfo.CurrentUICulture);
            }
            catch (MissingManifestResourceException)
            {
            }
            if (text == null)
                text = key;

            int index = 0;
            foreach (var keyword in Keywords)
            {
                text = text.Replace("{" + keyword.Key + "}", keyword.Value)
                           .Replace("{" + index.ToString(CultureInfo.InvariantCulture) + "}", keyword.Value);
                index++;
            }
            return text;
        }
    }

    public class NullArgumentException : MainException
    {
        public NullArgumentException(string message, string errorCode)
            : base(Texts.Manager, new Dictionary<string, string> { { "message", message } }, errorCode)
        {
        }
    }

    public delegate void AsyncExceptionThrownHandler(object sender, Exception ex);

    public delegate void AsyncMainExceptionThrownHandler(object sender, MainException ex);

    public interface IAsyncExceptionThrower
    {
        event AsyncExceptionThrownHandler ExceptionThrown;
    }

    /// <summary>The library's own message texts, by the key MainException asks for.</summary>
    internal sealed class Texts : ResourceManager
    {
        public static readonly Texts Manager = new Texts();

        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { "dk_gov_oiosi_exception_NullArgumentException", "{message}" },
            { "dk_gov_oiosi_communication_configuration_NoDocumentTypeFoundException", "No configured document type matches {document}." },
            { "dk_gov_oiosi_xml_xpath_NoXPathResultsException", "The XPath {xpath} found nothing in the document." },
            { "dk_gov_oiosi_xml_xpath_TooManyXpathResultsException", "The XPath {xpath} found {count} results in the document, expected one." },
            { "dk_gov_oiosi_security_CertificateLoaderCertificateNotFoundException", "No certificate with serial number {serialNumber} in store {storeLocation}/{storeName}." },
            { "dk_gov_oiosi_security_CertificateLoaderMultipleCertificatesFoundException", "{count} certificates with serial number {serialNumber} in store {storeLocation}/{storeName}." },
            { "dk_gov_oiosi_security_ldap_CertificateNotFoundInDirectoryException", "No certificate with subject serial number {serialNumber} in the directory." },
            { "dk_gov_oiosi_extension_wcf_Interceptor_Validation_Schema_SchemaValidateDocumentFailedException", "The document failed schema validation." },
            { "dk_gov_oiosi_extension_wcf_Interceptor_Validation_Schematron_SchematronValidateDocumentFailedException", "The document failed schematron validation." },
        };

        public override string GetString(string name, CultureInfo culture)
        {
            // The culture argument is ignored here, so every culture gets the same text. A
            // ResourceManager backed by resource files would instead look the name up in that
            // culture's resources and fall back to the neutral ones.
            return texts.TryGetValue(name, out var text) ? text : null;
        }

        public override string GetString(string name)
        {
            return GetString(name, null);
        }
    }
}
