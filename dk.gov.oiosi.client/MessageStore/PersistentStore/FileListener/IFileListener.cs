using System.IO;
using System.Xml;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.client.MessageStore.PersistentStore.FileListener
{
    /// <summary>
    /// Raised for each document a listener has read.
    /// </summary>
    public delegate void FoundMessageEventHandler<T>(T metadata, XmlDocument document);

    /// <summary>
    /// Watches a directory for new documents.
    /// </summary>
    public interface IFileListener<T> : IAsyncExceptionThrower
    {
        event FoundMessageEventHandler<T> FoundMessageEvent;

        void Start();

        void Stop();
    }

    /// <summary>
    /// Reads a document file and its metadata T.
    /// </summary>
    public interface IDocumentReader<T>
    {
        T Read(FileInfo file, out XmlDocument document);
    }
}
