// Stands in for the outside dk.gov.oiosi library (namespace dk.gov.oiosi.common), which no registry serves.
using System.Xml;
using dk.gov.oiosi.addressing;
using dk.gov.oiosi.communication;
using dk.gov.oiosi.communication.configuration;
using dk.gov.oiosi.xml.xpath;

namespace dk.gov.oiosi.common
{
    public static class Utilities
    {
        /// <summary>The receiver's endpoint key found by the XPath, tagged with the given key type code.</summary>
        public static Identifier GetEndpointKeyByXpath(XmlDocument document, string xpath, PrefixedNamespace[] namespaces, string keyTypeCode)
        {
            return new Identifier(keyTypeCode, DocumentXPathResolver.GetElementValueByXPathNavigator(document, xpath, namespaces).Trim());
        }

        /// <summary>The endpoint key's type code read by the document type's EndpointType.KeyType XPath ("" when none is configured).</summary>
        public static string GetEndpointKeyTypeCode(OiosiMessage message, DocumentTypeConfig documentType)
        {
            string xpath = documentType.EndpointType?.KeyType?.XPath;
            if (string.IsNullOrEmpty(xpath))
                return "";
            return DocumentXPathResolver.GetElementValueByXPathNavigator(message.MessageXml, xpath, documentType.Namespaces).Trim();
        }
    }
}
