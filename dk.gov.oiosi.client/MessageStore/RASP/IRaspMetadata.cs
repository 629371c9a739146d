/*
 * Contract for message metadata: a name to read and a status to set.
 */
namespace dk.gov.oiosi.client.MessageStore.RASP
{
    public interface IRaspMetadata
    {
        string Name { get; }

        void SetMessageStatus(string value);
    }
}
