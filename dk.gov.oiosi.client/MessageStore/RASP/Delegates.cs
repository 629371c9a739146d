/*
 * Handler types for the RASP store's change notifications on metadata, messages and folders. Each
 * receives the metadata, message or folder concerned.
 */
namespace dk.gov.oiosi.client.MessageStore.RASP
{
    public delegate void MetadataChangedEventHandler(IRaspMetadata metadata);

    public delegate void MessageChangedEventHandler(IMessage message);

    public delegate void MessageAddedEventHandler(IMessage message);

    public delegate void MessageRemovedEventHandler(IMessage message);

    public delegate void MessageMovedEventHandler(IMessage message);

    public delegate void FolderChangedEventHandler(IFolder folder);

    public delegate void FolderAddedEventHandler(IFolder folder);

    public delegate void FolderRemovedEventHandler(IFolder folder);
}
