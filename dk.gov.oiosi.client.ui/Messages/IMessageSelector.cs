using System.Collections.Generic;
using dk.gov.oiosi.client.ui.UIMessageStore;

namespace dk.gov.oiosi.client.ui.Messages
{
    /// <summary>
    /// The messages a selector has selected (possibly none).
    /// </summary>
    public delegate void MessagesSelectedEventHandler(IEnumerable<UIMessage> messages);

    /// <summary>
    /// Something in which the user selects messages, e.g. the list of a folder's messages.
    /// </summary>
    public interface IMessageSelector
    {
        event MessagesSelectedEventHandler MessagesSelected;
    }
}
