using System;
using System.Collections.Generic;

namespace dk.gov.oiosi.client.MessageStore.RASP.Errors
{
    /// <summary>
    /// Turns an exception chain into texts for the user.
    /// </summary>
    public class ExceptionTransformer
    {
        /// <summary>
        /// One text per exception of the chain, the outermost first: its message.
        /// </summary>
        public IEnumerable<string> TransformExceptionChain(Exception exception)
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                yield return current.Message;
            }
        }
    }
}
