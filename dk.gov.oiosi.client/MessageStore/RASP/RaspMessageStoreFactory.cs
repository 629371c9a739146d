using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.client.MessageStore.RASP
{
    public class RaspMessageStoreFactory
    {
        /// <summary>
        /// A store on the configured root directory (RaspMessageStoreConfiguration), listening on
        /// the configured insert folders once StartListening is called.
        /// </summary>
        /// <exception cref="InitializeMessageStoreFailedException"></exception>
        public IRaspMessageStore GetNewRaspMessageStore(IFolderChooser folderChooser, AsyncMainExceptionThrownHandler asyncExceptionThrownHandler)
        {
            return new RaspMessageStore(folderChooser, asyncExceptionThrownHandler);
        }
    }
}
