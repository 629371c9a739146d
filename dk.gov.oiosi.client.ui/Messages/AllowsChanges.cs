/*
 * Turns each selection reported by the message selector into four flags saying whether delete,
 * print, send and show may be offered, then raises AllowsUpdated so listeners can read the new
 * values. A flag is true only when at least one message is selected and every selected message
 * permits that action.
 */
using System.Collections.Generic;
using dk.gov.oiosi.client.ui.UIMessageStore;

namespace dk.gov.oiosi.client.ui.Messages
{
    public class AllowsChanges
    {
        private bool _allowDelete;
        private bool _allowPrint;
        private bool _allowSend;
        private bool _allowShow;
        private readonly IMessageSelector _messageSelector;

        public AllowsChanges(IMessageSelector messageSelector)
        {
            _messageSelector = messageSelector;
            // The flags stay false until the selector raises its first MessagesSelected event.
            _messageSelector.MessagesSelected += OnMessagesSelected;
        }

        public bool AllowDelete => _allowDelete;

        public bool AllowPrint => _allowPrint;

        public bool AllowSend => _allowSend;

        public bool AllowShow => _allowShow;

        public event AllowsUpdatedEventHandler AllowsUpdated;

        private void OnMessagesSelected(IEnumerable<UIMessage> messages)
        {
            // This tracks whether the loop ran at all, so an empty selection gives false for every
            // flag even though the "all" checks stay true. For example, two messages where one has
            // AllowSend false give send false, while each other flag depends on its own checks.
            var anyMessageSelected = false;
            var allMessagesCanBeDeleted = true;
            var allMessagesCanBeSend = true;
            var allMessagesCanBeShown = true;
            var allMessagesCanBePrinted = true;

            foreach (var message in messages)
            {
                if (!message.AllowDelete) allMessagesCanBeDeleted = false;
                if (!message.AllowSend) allMessagesCanBeSend = false;
                if (!message.AllowShow) allMessagesCanBeShown = false;
                if (!message.AllowPrint) allMessagesCanBePrinted = false;

                anyMessageSelected = true;
            }

            _allowSend = allMessagesCanBeSend && anyMessageSelected;
            _allowDelete = allMessagesCanBeDeleted && anyMessageSelected;
            _allowPrint = allMessagesCanBePrinted && anyMessageSelected;
            _allowShow = allMessagesCanBeShown && anyMessageSelected;

            // The event is raised only after all four fields are set, so handlers that read the
            // properties see one consistent set.
            AllowsUpdated?.Invoke(this);
        }
    }
}
