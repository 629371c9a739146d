using System.Collections.Generic;

namespace dk.gov.oiosi.client.MessageStore.RASP
{
    /// <summary>
    /// A folder of the RASP message store; its Group is the store group (directory) it stands for.
    /// </summary>
    public interface IFolder
    {
        event FolderChangedEventHandler FolderChanged;
        event MessageAddedEventHandler MessageAdded;
        event MessageRemovedEventHandler MessageRemoved;

        string Name { get; }

        string Group { get; }

        int MessageCount { get; }

        IEnumerable<IFolder> GetCurrentChildren();

        IEnumerable<IMessage> GetCurrentMessages();
    }
}
