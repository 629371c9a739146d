// Stands in for the outside dk.gov.oiosi library (namespace dk.gov.oiosi.communication.configuration), which no registry serves.
using System;
using System.Collections.Generic;
using System.Linq;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.communication.configuration
{
    /// <summary>A configured document type: how to recognise it and where its values are.</summary>
    public class DocumentTypeConfig
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string RootName { get; set; }
        public string RootNamespace { get; set; }
        public PrefixedNamespace[] Namespaces { get; set; }
        public XPathHolder DocumentIdXPath { get; set; }
        public XPathHolder SenderNameXPath { get; set; }
        public XPathHolder SenderEndpointKeyXPath { get; set; }
        public XPathHolder DestinationNameXPath { get; set; }
        public EndpointTypeHolder EndpointType { get; set; }
        public XPathHolder ProfileIdXPath { get; set; }
        public string ServiceContractTModel { get; set; }
        public string StylesheetPath { get; set; }
    }

    public class XPathHolder
    {
        public string XPath { get; set; }
    }

    /// <summary>Key: the receiver's endpoint key; KeyType: its scheme/type code.</summary>
    public class EndpointTypeHolder
    {
        public XPathHolder Key { get; set; }
        public XPathHolder KeyType { get; set; }
    }

    public class PrefixedNamespace
    {
        public string Prefix { get; set; }
        public string Namespace { get; set; }
    }

    public class DocumentTypeCollectionConfig
    {
        public List<DocumentTypeConfig> DocumentTypes { get; set; } = new List<DocumentTypeConfig>();

        public DocumentTypeConfig GetDocumentType(Guid id)
        {
            if (TryGetDocumentType(id, out var documentType))
                return documentType;
            throw new NoDocumentTypeFoundException(new Dictionary<string, string> { { "document", "id " + id } }, "E-REF09001");
        }

        public bool TryGetDocumentType(Guid id, out DocumentTypeConfig documentType)
        {
            documentType = DocumentTypes.FirstOrDefault(d => d.Id == id);
            return documentType != null;
        }
    }

    public class NoDocumentTypeFoundException : MainException
    {
        public NoDocumentTypeFoundException(Dictionary<string, string> keywords, string errorCode) : base(Texts.Manager, keywords, errorCode)
        {
        }
    }
}
