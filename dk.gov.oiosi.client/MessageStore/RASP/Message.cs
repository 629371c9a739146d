using System;
using System.Xml;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem;
using dk.gov.oiosi.xml.documentType;

namespace dk.gov.oiosi.client.MessageStore.RASP
{
    /// <summary>
    /// A message of the RASP message store. A change of its metadata is passed on as MessageChanged.
    /// </summary>
    public class Message : IMessage
    {
        private readonly IFileSystemMetadata<RaspMetadata> _fileSystemMetadata;
        private readonly FileSystemMessageStore<RaspMetadata> _messageStore;
        private Folder _folder;

        public event MessageChangedEventHandler MessageChanged;

        public Message(IFileSystemMetadata<RaspMetadata> fileSystemMetadata, Folder folder, FileSystemMessageStore<RaspMetadata> messageStore)
        {
            _fileSystemMetadata = fileSystemMetadata;
            _folder = folder;
            _messageStore = messageStore;
            _fileSystemMetadata.Data.MetadataChangedEvent += OnMetadataChanged;
        }

        public Guid Id => _fileSystemMetadata.Id;

        public string Name => _fileSystemMetadata.Data.Name;

        public IFolder Folder => _folder;

        public RaspMetadata Metadata => _fileSystemMetadata.Data;

        public IFileSystemMetadata<RaspMetadata> FileSystemMetadata => _fileSystemMetadata;

        public string DocumentPath => _messageStore.GetDocumentPath(_fileSystemMetadata);

        public XmlDocument GetDocument()
        {
            return _messageStore.GetDocument(_fileSystemMetadata);
        }

        public void UpdateDocumentTypeId()
        {
            Metadata.DocumentTypeId = new DocumentTypeConfigSearcher().FindUniqueDocumentType(GetDocument()).Id;
        }

        /// <summary>
        /// Moves the message to folder: its files are moved in the store (unless the metadata's
        /// group already names the folder), then it leaves its old folder and joins the new one.
        /// </summary>
        public void SetFolder(Folder folder)
        {
            if (_fileSystemMetadata.Group != folder.Group)
            {
                string oldGroup = _fileSystemMetadata.Group;
                _fileSystemMetadata.Group = folder.Group;
                try
                {
                    _messageStore.Update(_fileSystemMetadata);
                }
                catch
                {
                    _fileSystemMetadata.Group = oldGroup;
                    throw;
                }
            }

            Folder oldFolder = _folder;
            _folder = folder;
            oldFolder.RemoveMessage(this);
            folder.AddMessage(this);
        }

        private void OnMetadataChanged(IRaspMetadata metadata)
        {
            MessageChanged?.Invoke(this);
        }
    }
}
