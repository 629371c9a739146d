namespace dk.gov.oiosi.client.Dispatching
{
    using dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem;
    using dk.gov.oiosi.client.MessageStore.RASP;

    /// <summary>
    /// The sending of one stored message, as its state-change listeners see it.
    /// </summary>
    public interface ISendingProcess
    {
        IFileSystemMetadata<RaspMetadata> Metadata { get; }
    }

    /// <summary>
    /// Raised on every real change of a sending process's state.
    /// </summary>
    public delegate void OnSendingProcessStateChanged(SendingProcessState newState, SendingProcessState oldState, ISendingProcess sendingProcess);
}
