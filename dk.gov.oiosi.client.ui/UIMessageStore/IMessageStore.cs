using System.Windows.Forms;
using System.Xml.Serialization;
using dk.zenlalin.common;
using dk.zenlalin.edelivery;
using dk.gov.oiosi.client.configuration;

namespace dk.gov.oiosi.client.ui.UIMessageStore
{
    /// <summary>
    ///     The ui component for a message store.
    /// </summary>
    public interface IMessageStore
    {
        /// <summary>
        ///     Returns the store's root-folders' tree-nodes.
        /// </summary>
        /// <returns>the store's root-folders' tree-nodes</returns>
        TreeNode[] GetRootTreeNodes();

        /// <summary>
        ///     Deletes the message.
        /// </summary>
        /// <param name="message">The message to delete.</param>
        void DeleteMessage(UIMessage message);

        /// <summary>
        ///     Sends this message.
        /// </summary>
        /// <param name="message">The message to send.</param>
        void SendMessage(UIMessage message);

        /// <summary>
        ///     Moves the message.
        /// </summary>
        /// <param name="message">The message to move.</param>
        /// <param name="targetFolder">The target folder.</param>
        void MoveMessage(UIMessage message, UIFolder targetFolder);

        /// <summary>
        ///     Starts this instance.
        /// </summary>
        void Start();

        /// <summary>
        ///     Stops this instance.
        /// </summary>
        void Stop();
    }
}
