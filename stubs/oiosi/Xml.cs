// Stands in for the outside dk.gov.oiosi library (namespaces dk.gov.oiosi.xml.documentType and dk.gov.oiosi.xml.xpath), which no registry serves.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using dk.gov.oiosi.communication.configuration;
using dk.gov.oiosi.configuration;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.xml.documentType
{
    public class DocumentTypeConfigSearcher
    {
        /// <summary>The configured document type whose root element name and namespace are the document's.</summary>
        public DocumentTypeConfig FindUniqueDocumentType(XmlDocument document)
        {
            XmlElement root = document.DocumentElement;
            var collection = ConfigurationHandler.GetConfigurationSection<DocumentTypeCollectionConfig>();
            DocumentTypeConfig found = root == null ? null : collection.DocumentTypes.FirstOrDefault(
                d => d.RootName == root.LocalName && (d.RootNamespace ?? "") == root.NamespaceURI);
            if (found == null)
            {
                throw new NoDocumentTypeFoundException(new Dictionary<string, string>
                {
                    { "document", "root element " + root?.LocalName + " in namespace " + root?.NamespaceURI }
                }, "E-REF09010");
            }
            return found;
        }
    }
}

namespace dk.gov.oiosi.xml.xpath
{
    public static class DocumentXPathResolver
    {
        /// <summary>The value the XPath (with the given prefixes) selects: exactly one node, or a string/number/boolean expression.</summary>
        public static string GetElementValueByXPathNavigator(XmlDocument document, string xpath, PrefixedNamespace[] namespaces)
        {
            XPathNavigator navigator = document.CreateNavigator();
            var namespaceManager = new XmlNamespaceManager(navigator.NameTable);
            foreach (PrefixedNamespace ns in namespaces ?? new PrefixedNamespace[0])
                namespaceManager.AddNamespace(ns.Prefix, ns.Namespace);

            object result = navigator.Evaluate(XPathExpression.Compile(xpath, namespaceManager));
            if (!(result is XPathNodeIterator nodes))
                return System.Convert.ToString(result, CultureInfo.InvariantCulture);

            if (nodes.Count == 0)
                throw new NoXPathResultsException(xpath, "E-REF09011");
            if (nodes.Count > 1)
                throw new TooManyXpathResultsException(xpath, nodes.Count, "E-REF09012");
            nodes.MoveNext();
            return nodes.Current.Value;
        }
    }

    public class NoXPathResultsException : MainException
    {
        public NoXPathResultsException(string xpath, string errorCode)
            : base(Texts.Manager, new Dictionary<string, string> { { "xpath", xpath } }, errorCode)
        {
        }
    }

    public class TooManyXpathResultsException : MainException
    {
        public TooManyXpathResultsException(string xpath, int count, string errorCode)
            : base(Texts.Manager, new Dictionary<string, string> { { "xpath", xpath }, { "count", count.ToString(CultureInfo.InvariantCulture) } }, errorCode)
        {
        }
    }
}
