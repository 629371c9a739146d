/*
 * Exceptions for the file system store's I/O. Each builds on MainException with the ErrorMessages
 * resource manager, an inner exception and an error code that defaults to empty. The directory and
 * file variants also pass the full path under the key "path" for use in the message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem.IO
{
    public class CreateDirectoryFailedException : MainException
    {
        /// <summary>
        /// A null directory gives a null path value instead of throwing.
        /// </summary>
        public CreateDirectoryFailedException(DirectoryInfo directory, Exception innerException, string errorCode = "")
            : base(ErrorMessages.ResourceManager, new Dictionary<string, string> { { "path", directory?.FullName } }, innerException, errorCode)
        {
        }
    }

    public class CreateInsertDirectoryFailedException : MainException
    {
        public CreateInsertDirectoryFailedException(DirectoryInfo directory, Exception innerException, string errorCode = "")
            : base(ErrorMessages.ResourceManager, new Dictionary<string, string> { { "path", directory?.FullName } }, innerException, errorCode)
        {
        }
    }

    public class LoadMetadataFailedException : MainException
    {
        /// <summary>
        /// Carries no path itself; IOLayer.LoadMetadata puts a LoadMetadataFailedInnerException,
        /// which holds the path, inside it.
        /// </summary>
        public LoadMetadataFailedException(Exception innerException, string errorCode = "")
            : base(ErrorMessages.ResourceManager, innerException, errorCode)
        {
        }
    }

    public class LoadMetadataFailedInnerException : MainException
    {
        /// <summary>
        /// The file must not be null, since FullName is read directly.
        /// </summary>
        public LoadMetadataFailedInnerException(FileInfo file, Exception innerException, string errorCode = "")
            : base(ErrorMessages.ResourceManager, new Dictionary<string, string> { { "path", file.FullName } }, innerException, errorCode)
        {
        }
    }
}
