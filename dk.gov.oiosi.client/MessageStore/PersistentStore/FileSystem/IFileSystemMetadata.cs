using System;

namespace dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem
{
    /// <summary>
    /// The store's record of one message: its id, its group (the full path of the directory that
    /// holds it), the size of its document file and the caller's metadata.
    /// </summary>
    public interface IFileSystemMetadata<T>
    {
        Guid Id { get; }

        /// <summary>
        /// Setting another group and calling Update moves the message to that directory.
        /// </summary>
        string Group { get; set; }

        ulong DocumentSize { get; }

        T Data { get; }
    }
}
