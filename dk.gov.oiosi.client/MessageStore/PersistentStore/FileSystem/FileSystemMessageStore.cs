using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem.IO;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem
{
    /// <summary>
    /// A message store on disk. A group is a directory below the root (its full path is the group
    /// name); a message is its document file "&lt;id&gt;.xml" with its metadata, T written by
    /// XmlSerializer, in "&lt;id&gt;.metadata" beside it. The metadata of every message is read once,
    /// when the store is created, and kept in memory, so GetMessages always hands out the same
    /// instances.
    /// </summary>
    public class FileSystemMessageStore<T> : IMessageStore<IFileSystemMetadata<T>>
    {
        private const string DocumentExtension = ".xml";
        private const string MetadataExtension = ".metadata";

        private readonly DirectoryInfo _root;
        private readonly IOLayer _ioLayer;
        private readonly object _lock = new object();

        // The messages by id, with the directory their files are in now.
        private readonly Dictionary<Guid, FileSystemMetadata<T>> _messages = new Dictionary<Guid, FileSystemMetadata<T>>();
        private readonly Dictionary<Guid, string> _locations = new Dictionary<Guid, string>();

        public event MessageInsertedEventHandler<IFileSystemMetadata<T>> MessageInserted;

        /// <summary>
        /// Reads the metadata of all messages below root. A metadata file that cannot be read is
        /// reported to asyncExceptionThrownHandler and its message left out.
        /// </summary>
        public FileSystemMessageStore(DirectoryInfo root, IOLayer ioLayer, AsyncMainExceptionThrownHandler asyncExceptionThrownHandler)
        {
            _root = root;
            _ioLayer = ioLayer;
            _ioLayer.CreateDirectoryIfNotExists(_root);
            LoadMessages(_root, asyncExceptionThrownHandler);
        }

        public DirectoryInfo RootGroup => _root;

        public IEnumerable<DirectoryInfo> GetChildGroups(string group)
        {
            return new DirectoryInfo(group).GetDirectories().OrderBy(directory => directory.Name, StringComparer.Ordinal);
        }

        public void InsertGroup(string parentGroup, string group)
        {
            _ioLayer.CreateDirectoryIfNotExists(new DirectoryInfo(Path.Combine(parentGroup, group)));
        }

        public void DeleteGroup(string group)
        {
            Directory.Delete(group, false);
        }

        public void Insert(XmlDocument document, IFileSystemMetadata<T> metadata)
        {
            FileSystemMetadata<T> fsMetadata = (FileSystemMetadata<T>)metadata;
            lock (_lock)
            {
                FileInfo documentFile = DocumentFile(metadata.Group, metadata.Id);
                _ioLayer.WriteDocument(document, documentFile);
                _ioLayer.WriteMetadata(metadata.Data, MetadataFile(metadata.Group, metadata.Id));
                documentFile.Refresh();
                fsMetadata.DocumentSize = (ulong)documentFile.Length;

                _messages.Add(metadata.Id, fsMetadata);
                _locations.Add(metadata.Id, metadata.Group);
            }

            // Raised outside the lock: handlers may wait for the UI thread, which may be waiting
            // for the store.
            MessageInserted?.Invoke(metadata);
        }

        /// <summary>
        /// Saves the metadata; when its Group has changed, the message's files are moved to that
        /// group's directory first.
        /// </summary>
        public void Update(IFileSystemMetadata<T> metadata)
        {
            lock (_lock)
            {
                string location = _locations[metadata.Id];
                string group = metadata.Group;
                if (location != group)
                {
                    DirectoryInfo target = new DirectoryInfo(group);
                    _ioLayer.MoveFile(DocumentFile(location, metadata.Id), target);
                    _ioLayer.MoveFile(MetadataFile(location, metadata.Id), target);
                    _locations[metadata.Id] = group;
                }
                _ioLayer.WriteMetadata(metadata.Data, MetadataFile(group, metadata.Id));
            }
        }

        public void Delete(IFileSystemMetadata<T> metadata)
        {
            lock (_lock)
            {
                string location = _locations[metadata.Id];
                _ioLayer.DeleteFile(DocumentFile(location, metadata.Id));
                _ioLayer.DeleteFile(MetadataFile(location, metadata.Id));
                _messages.Remove(metadata.Id);
                _locations.Remove(metadata.Id);
            }
        }

        public XmlDocument GetDocument(IFileSystemMetadata<T> metadata)
        {
            lock (_lock)
            {
                return _ioLayer.LoadDocument(DocumentFile(_locations[metadata.Id], metadata.Id));
            }
        }

        public string GetDocumentPath(IFileSystemMetadata<T> metadata)
        {
            lock (_lock)
            {
                return DocumentFile(_locations[metadata.Id], metadata.Id).FullName;
            }
        }

        public IEnumerable<IFileSystemMetadata<T>> GetMessages(Predicate<IFileSystemMetadata<T>> match)
        {
            lock (_lock)
            {
                return _messages.Values.Where(metadata => match(metadata)).ToList<IFileSystemMetadata<T>>();
            }
        }

        private void LoadMessages(DirectoryInfo directory, AsyncMainExceptionThrownHandler asyncExceptionThrownHandler)
        {
            foreach (FileInfo metadataFile in directory.GetFiles("*" + MetadataExtension))
            {
                Guid id;
                if (!Guid.TryParse(Path.GetFileNameWithoutExtension(metadataFile.Name), out id))
                {
                    continue;
                }

                try
                {
                    T data = _ioLayer.LoadMetadata<T>(metadataFile);
                    FileInfo documentFile = DocumentFile(directory.FullName, id);
                    FileSystemMetadata<T> metadata = new FileSystemMetadata<T>(id, documentFile.Name, directory.FullName, data);
                    metadata.DocumentSize = (ulong)documentFile.Length;
                    _messages.Add(id, metadata);
                    _locations.Add(id, directory.FullName);
                }
                catch (MainException exc)
                {
                    asyncExceptionThrownHandler?.Invoke(this, exc);
                }
            }

            foreach (DirectoryInfo child in directory.GetDirectories())
            {
                LoadMessages(child, asyncExceptionThrownHandler);
            }
        }

        private static FileInfo DocumentFile(string group, Guid id)
        {
            return new FileInfo(Path.Combine(group, id.ToString("D") + DocumentExtension));
        }

        private static FileInfo MetadataFile(string group, Guid id)
        {
            return new FileInfo(Path.Combine(group, id.ToString("D") + MetadataExtension));
        }
    }
}
