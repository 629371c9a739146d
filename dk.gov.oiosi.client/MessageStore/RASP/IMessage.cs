using System;
using System.Xml;

namespace dk.gov.oiosi.client.MessageStore.RASP
{
    /// <summary>
    /// A message of the RASP message store: a document with its metadata.
    /// </summary>
    public interface IMessage
    {
        event MessageChangedEventHandler MessageChanged;

        Guid Id { get; }

        string Name { get; }

        IFolder Folder { get; }

        RaspMetadata Metadata { get; }

        string DocumentPath { get; }

        XmlDocument GetDocument();

        /// <summary>
        /// Sets the metadata's document type id to the configured type the document matches.
        /// </summary>
        void UpdateDocumentTypeId();
    }
}
