using System.Xml;
using dk.gov.oiosi.client.MessageStore.PersistentStore;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.client.MessageStore.RASP
{
    /// <summary>
    /// The message store as a tree of folders, fed by the insert folder listeners.
    /// </summary>
    public interface IRaspMessageStore : IAsyncExceptionThrower
    {
        IFolder RootFolder { get; }

        IMessageStore<IFileSystemMetadata<RaspMetadata>> InnerMessageStore { get; }

        IFolder AddFolder(string name, IFolder parent);

        void AddMessage(string name, IFolder parent, XmlDocument document, IRaspMetadata metadata);

        void MoveMessage(IMessage message, IFolder targetFolder);

        void RemoveMessage(IMessage message);

        void StartListening();

        void StopListening();
    }
}
