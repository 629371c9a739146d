using System.Xml;
using dk.gov.oiosi.communication.configuration;
using dk.gov.oiosi.xml.documentType;
using dk.gov.oiosi.xml.xpath;

namespace dk.gov.oiosi.client.MessageStore.RASP
{
    /// <summary>
    /// Reads a document's metadata through the configured document type it matches.
    /// </summary>
    public static class DocumentParser
    {
        /// <summary>
        /// The metadata of the document: its type, document id, parties, endpoint keys and profile
        /// id, read with the XPaths of its document type. A document that matches no configured type
        /// gets the metadata of an unknown document, named after its root element. A value a
        /// configured XPath does not find throws (NoXPathResultsException).
        /// </summary>
        public static RaspMetadata ParseDocument(ulong documentSize, XmlDocument document)
        {
            DocumentTypeConfig documentType;
            try
            {
                documentType = new DocumentTypeConfigSearcher().FindUniqueDocumentType(document);
            }
            catch (NoDocumentTypeFoundException)
            {
                return RaspMetadata.CreateUnkownDocumentTypeRaspMetadata(document.DocumentElement?.LocalName ?? "", documentSize);
            }

            string documentId = Read(document, documentType, documentType.DocumentIdXPath);
            RaspMetadata metadata = new RaspMetadata(
                documentType.Name + " " + documentId,
                documentType.Name,
                documentType.Id,
                document.DocumentElement.NamespaceURI,
                documentSize,
                Read(document, documentType, documentType.DestinationNameXPath),
                Read(document, documentType, documentType.SenderNameXPath),
                Read(document, documentType, documentType.EndpointType?.Key),
                Read(document, documentType, documentType.SenderEndpointKeyXPath),
                Read(document, documentType, documentType.ProfileIdXPath),
                documentId);
            metadata.DestinationEndpointKeyType = Read(document, documentType, documentType.EndpointType?.KeyType);
            return metadata;
        }

        // An XPath that is not configured gives "".
        private static string Read(XmlDocument document, DocumentTypeConfig documentType, XPathHolder xpath)
        {
            if (string.IsNullOrEmpty(xpath?.XPath))
            {
                return "";
            }

            return DocumentXPathResolver.GetElementValueByXPathNavigator(document, xpath.XPath, documentType.Namespaces).Trim();
        }
    }
}
