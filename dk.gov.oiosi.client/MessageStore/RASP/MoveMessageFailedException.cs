using System;

namespace dk.gov.oiosi.client.MessageStore.RASP
{
    #region Errors for MessageStore

    /// <summary>
    /// An exception is thrown when moving of a message in the physical message store fails.
    /// </summary>
    public class MoveMessageFailedException : RaspMessageStoreException
    {
        /// <summary>
        /// The exception text is built from the message and target folder. errorCode is empty when
        /// the caller supplies none.
        /// </summary>
        public MoveMessageFailedException(IMessage message, IFolder targetFolder,
                                          Exception innerException, String errorCode = "")
            : base(GetFolderAndMessageKeywords(message, targetFolder), innerException, errorCode)
        {
        }

    }

    #endregion
}
