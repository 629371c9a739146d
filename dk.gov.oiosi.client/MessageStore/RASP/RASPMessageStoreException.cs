/*
 * Defines exceptions for a failed folder-tree build, an attempt to delete the root folder and a
 * failed message deletion; each hands keywords built from its folder or message, plus an optional
 * error code that defaults to empty, to RaspMessageStoreException.
 */
using System;

namespace dk.gov.oiosi.client.MessageStore.RASP
{
    public class BuildFolderTreeFailedException : RaspMessageStoreException
    {
        public BuildFolderTreeFailedException(IFolder folder, Exception innerException, string errorCode = "")
            : base(GetFolderKeywords(folder), innerException, errorCode)
        {
        }
    }

    public class DeleteRootFolderAttemptedException : RaspMessageStoreException
    {
        public DeleteRootFolderAttemptedException(IFolder folder, string errorCode = "")
            : base(GetFolderKeywords(folder), errorCode)
        {

        }
    }

    public class DeleteMessageFailedException : RaspMessageStoreException
    {
        /// <summary>
        /// Only the message is taken; GetFolderAndMessageKeywords builds all the keywords from it.
        /// </summary>
        public DeleteMessageFailedException(IMessage message, Exception innerException, string errorCode = "")
            : base(GetFolderAndMessageKeywords(message), innerException, errorCode)
        {
        }
    }
}
