namespace dk.gov.oiosi.client.MessageStore.RASP
{
    /// <summary>
    /// Decides the folder a newly found document goes to.
    /// </summary>
    public interface IFolderChooser
    {
        IFolder SelectFolderToInsertNewMessage(IRaspMetadata metadata);
    }
}
