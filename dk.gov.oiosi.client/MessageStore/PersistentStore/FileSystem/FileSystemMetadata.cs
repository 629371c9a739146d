using System;

namespace dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem
{
    public class FileSystemMetadata<T> : IFileSystemMetadata<T>
    {
        public FileSystemMetadata(Guid id, string name, string group, T data)
        {
            Id = id;
            Group = group;
            Data = data;
        }

        public Guid Id { get; }

        public string Group { get; set; }

        /// <summary>
        /// Set by the store from the document file on disk.
        /// </summary>
        public ulong DocumentSize { get; set; }

        public T Data { get; }
    }
}
