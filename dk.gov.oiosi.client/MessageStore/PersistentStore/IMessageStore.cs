using System;
using System.Collections.Generic;
using System.Xml;

namespace dk.gov.oiosi.client.MessageStore.PersistentStore
{
    /// <summary>
    /// Raised after a message has been written to the store.
    /// </summary>
    public delegate void MessageInsertedEventHandler<T>(T metadata);

    /// <summary>
    /// A persistent store of documents, each kept with its metadata T. The store hands out the same
    /// metadata instances every time, so a change made through one holder is seen by all; Update
    /// saves the metadata (and, for the file system store, moves the message when its group changed).
    /// </summary>
    public interface IMessageStore<T>
    {
        event MessageInsertedEventHandler<T> MessageInserted;

        void Insert(XmlDocument document, T metadata);

        void Update(T metadata);

        void Delete(T metadata);

        XmlDocument GetDocument(T metadata);

        IEnumerable<T> GetMessages(Predicate<T> match);
    }
}
