/*
 * Defines the RASP message store's exceptions, each of which hands a keyword dictionary, an
 * optional inner exception and an error code to MainException along with
 * ErrorMessages.ResourceManager. Static helpers on the base class build these dictionaries in
 * layers: folder keys first, then message keys, then target folder keys, each layer adding to the
 * dictionary the layer below returned. Subclasses either reuse these helpers or build a small
 * inline dictionary with one key.
 */
using System;
using System.Collections.Generic;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.client.MessageStore.RASP
{
    /// <summary>
    /// Base of the RASP message store's exceptions; the text is the one ErrorMessages holds for the
    /// exception's type, filled with the keywords.
    /// </summary>
    public class RaspMessageStoreException : MainException
    {
        /// <summary>
        /// The two constructors differ only in whether an inner exception is passed on, and the
        /// keyword dictionary is handed over as given.
        /// </summary>
        public RaspMessageStoreException(Dictionary<string, string> keywords, Exception innerException, string errorCode = "")
            : base(ErrorMessages.ResourceManager, keywords, innerException, errorCode)
        {
        }

        public RaspMessageStoreException(Dictionary<string, string> keywords, string errorCode = "")
            : base(ErrorMessages.ResourceManager, keywords, errorCode)
        {
        }

        /// <summary>
        /// Both keys are always added; a null folder yields null values instead of throwing, so an
        /// exception can still be built when the folder is unknown.
        /// </summary>
        public static Dictionary<string, string> GetFolderKeywords(IFolder folder)
        {
            return new Dictionary<string, string>
            {
                { "FolderName", folder?.Name },
                { "FolderGroup", folder?.Group }
            };
        }

        public static Dictionary<string, string> GetFolderAndMessageKeywords(IMessage message)
        {
            // Takes the folder the message is in now, so the FolderName and FolderGroup keys
            // describe the message's current location.
            Dictionary<string, string> keywords = GetFolderKeywords(message?.Folder);
            keywords.Add("MessageName", message?.Name);
            // With a null message the whole chain gives null; otherwise the Guid prints in its
            // default hyphenated 36-character form.
            keywords.Add("MessageId", message?.Id.ToString());
            return keywords;
        }

        /// <summary>
        /// Adds the target folder to the four message keys, giving six distinct keys, so none of
        /// the Add calls meets a duplicate.
        /// </summary>
        public static Dictionary<string, string> GetFolderAndMessageKeywords(IMessage message, IFolder targetFolder)
        {
            Dictionary<string, string> keywords = GetFolderAndMessageKeywords(message);
            keywords.Add("TargetFolderName", targetFolder?.Name);
            keywords.Add("TargetFolderGroup", targetFolder?.Group);
            return keywords;
        }
    }

    /// <summary>
    /// Has no keywords, so the message text has nothing to fill in and the cause is carried only by
    /// the inner exception.
    /// </summary>
    public class InitializeMessageStoreFailedException : RaspMessageStoreException
    {
        public InitializeMessageStoreFailedException(Exception innerException, string errorCode = "")
            : base(new Dictionary<string, string>(), innerException, errorCode)
        {
        }
    }

    public class InsertMessageFailedException : RaspMessageStoreException
    {
        /// <summary>
        /// GetFolderKeywords returns a new dictionary on every call, so WithName can add to it in
        /// place before the base constructor runs.
        /// </summary>
        public InsertMessageFailedException(IFolder folder, string name, Exception innerException, string errorCode = "")
            : base(WithName(GetFolderKeywords(folder), name), innerException, errorCode)
        {
        }

        private static Dictionary<string, string> WithName(Dictionary<string, string> keywords, string name)
        {
            // Dictionary.Add throws on an existing key; the folder helper supplies only FolderName
            // and FolderGroup, so MessageName is new here.
            keywords.Add("MessageName", name);
            return keywords;
        }
    }

    public class MessageNotFoundInStoreException : RaspMessageStoreException
    {
        public MessageNotFoundInStoreException(IMessage message, string errorCode = "")
            : base(GetFolderAndMessageKeywords(message), errorCode)
        {
        }
    }

    public class FolderExistsException : RaspMessageStoreException
    {
        public FolderExistsException(IFolder folder, string errorCode = "")
            : base(GetFolderKeywords(folder), errorCode)
        {
        }
    }

    public class InsertFolderFailedException : RaspMessageStoreException
    {
        /// <summary>
        /// Only a name exists at this point, so there is no FolderGroup key, unlike the
        /// folder-based helpers.
        /// </summary>
        public InsertFolderFailedException(string name, Exception innerException, string errorCode = "")
            : base(new Dictionary<string, string> { { "FolderName", name } }, innerException, errorCode)
        {
        }
    }

    public class DeleteFolderFailedException : RaspMessageStoreException
    {
        public DeleteFolderFailedException(IFolder folder, Exception innerException, string errorCode = "")
            : base(GetFolderKeywords(folder), innerException, errorCode)
        {
        }
    }

    public class FolderNotFoundException : RaspMessageStoreException
    {
        /// <summary>
        /// Takes the group string because no folder object could be found, so FolderGroup is its
        /// only key.
        /// </summary>
        public FolderNotFoundException(string group, string errorCode = "")
            : base(new Dictionary<string, string> { { "FolderGroup", group } }, errorCode)
        {
        }
    }

    /// <summary>
    /// The folder of the message does not allow deleting it.
    /// </summary>
    public class RaspMessageStoreDeleteViolationException : RaspMessageStoreException
    {
        /// <summary>
        /// This, the send violation and the remove-not-found exceptions each carry just the
        /// MessageName key, with no folder and no inner exception.
        /// </summary>
        public RaspMessageStoreDeleteViolationException(string messageName, string errorCode = "")
            : base(new Dictionary<string, string> { { "MessageName", messageName } }, errorCode)
        {
        }
    }

    /// <summary>
    /// The folder of the message does not allow sending it.
    /// </summary>
    public class RaspMessageStoreSendViolationException : RaspMessageStoreException
    {
        public RaspMessageStoreSendViolationException(string messageName, string errorCode = "")
            : base(new Dictionary<string, string> { { "MessageName", messageName } }, errorCode)
        {
        }
    }

    /// <summary>
    /// A folder was told of the removal of a message it does not list.
    /// </summary>
    public class RaspMessageStoreRemoveNotFoundException : RaspMessageStoreException
    {
        public RaspMessageStoreRemoveNotFoundException(string messageName, string errorCode = "")
            : base(new Dictionary<string, string> { { "MessageName", messageName } }, errorCode)
        {
        }
    }
}
