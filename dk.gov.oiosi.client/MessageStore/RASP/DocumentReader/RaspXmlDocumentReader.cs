/*
 * Loads a dropped XML file into an XmlDocument, returns it through the out parameter, and hands it
 * with the file's size to DocumentParser for the metadata.
 */
using System.IO;
using System.Xml;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileListener;

namespace dk.gov.oiosi.client.MessageStore.RASP.DocumentReader
{
    /// <summary>
    /// Reads a dropped XML file and parses its metadata (DocumentParser).
    /// </summary>
    public class RaspXmlDocumentReader : IDocumentReader<IRaspMetadata>
    {
        public IRaspMetadata Read(FileInfo file, out XmlDocument document)
        {
            document = new XmlDocument();
            // Keeps insignificant whitespace, so the loaded document keeps the file's layout.
            document.PreserveWhitespace = true;
            document.Load(file.FullName);
            // The size is the file's length in bytes on disk.
            return DocumentParser.ParseDocument((ulong)file.Length, document);
        }
    }
}
