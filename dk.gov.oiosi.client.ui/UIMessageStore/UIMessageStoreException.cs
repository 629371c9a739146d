using System;
using System.Collections.Generic;
using System.Resources;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.client.ui.UIMessageStore
{
    /// <summary>
    ///     Represents an exception that is thrown from the message store itself.
    /// </summary>
    public class UIMessageStoreException : MainException
    {
        /// <summary>
        ///     A reference to the resource manager and associated resources with the ui message store.
        /// </summary>
        private static readonly ResourceManager resourceManager =
            new ResourceManager(typeof(ErrorMessages));

        /// <summary>
        ///     Initializes a new instance of the <see cref="UIMessageStoreException" /> class.
        /// </summary>
        public UIMessageStoreException(string errorCode = "") : base(resourceManager, errorCode)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="UIMessageStoreException" /> class.
        /// </summary>
        /// <param name="keywords">The keywords that replaces placeholders in the message from the message store.</param>
        public UIMessageStoreException(Dictionary<string, string> keywords) : base(resourceManager, keywords, "")
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="UIMessageStoreException" /> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public UIMessageStoreException(Exception innerException) : base(resourceManager, innerException, "")
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="UIMessageStoreException" /> class.
        /// </summary>
        /// <param name="keywords">The keywords that replaces placeholders in the message from the message store.</param>
        /// <param name="innerException">The inner exception.</param>
        public UIMessageStoreException(Dictionary<string, string> keywords, Exception innerException)
            : base(resourceManager, keywords, innerException, "")
        {
        }
    }
}
