/*
 * Binds four tool strip items to operations on an Actions object and to the current message
 * selection. Every MessagesSelected event replaces a private copy of the selected messages, and
 * AllowsChanges, built on the same selector, sets which items are enabled. A click passes that
 * copy to the Actions object last given to SetActions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using dk.gov.oiosi.client.ui.Errors;
using dk.gov.oiosi.client.ui.UIMessageStore;

namespace dk.gov.oiosi.client.ui.Messages
{
    /// <summary>
    /// Joins the send, show, delete and print items of the toolbar or the "Funktioner" menu to
    /// Actions and to the selected messages. Each item is enabled when every selected message
    /// allows its action.
    /// </summary>
    internal class MessageActionItems
    {
        private readonly List<UIMessage> _selectedMessages = new List<UIMessage>();
        private readonly ToolStripItem _send;
        private readonly ToolStripItem _show;
        private readonly ToolStripItem _delete;
        private readonly ToolStripItem _print;
        private Actions _actions;
        private AllowsChanges _allowsChanges;

        public MessageActionItems(ToolStripItem send, ToolStripItem show, ToolStripItem delete, ToolStripItem print)
        {
            _send = Join(send, (actions, messages) => actions.Send(messages));
            _show = Join(show, (actions, messages) => actions.Show(messages));
            _delete = Join(delete, (actions, messages) => actions.Delete(messages));
            _print = Join(print, (actions, messages) => actions.Print(messages));
        }

        /// <summary>
        /// A new array on each call, holding the same four item instances.
        /// </summary>
        public ToolStripItem[] Items => new[] { _send, _show, _delete, _print };

        private ToolStripItem Join(ToolStripItem item, Action<Actions, IEnumerable<UIMessage>> action)
        {
            // Items stay disabled until AllowsChanges first reports what the selection allows.
            item.Enabled = false;
            item.Click += (sender, e) =>
            {
                try
                {
                    // A copy is passed, so a change of selection during the action does not alter
                    // the list being worked on; any failure is shown in a blocking error window.
                    action(_actions, new List<UIMessage>(_selectedMessages));
                }
                catch (Exception ex)
                {
                    ErrorWindow.ShowBlockingErrorWindow(ex);
                }
            };
            return item;
        }

        public void SetActions(Actions actions)
        {
            _actions = actions;
        }

        public void SetMessageSelector(IMessageSelector messageSelector)
        {
            // The list is replaced, not merged, so it always holds the latest selection.
            messageSelector.MessagesSelected += messages =>
            {
                _selectedMessages.Clear();
                _selectedMessages.AddRange(messages);
            };
            _allowsChanges = new AllowsChanges(messageSelector);
            _allowsChanges.AllowsUpdated += OnAllowsUpdated;
        }

        private void OnAllowsUpdated(AllowsChanges changes)
        {
            // Each item follows its own flag, so for example send can be disabled while show stays
            // enabled.
            _send.Enabled = changes.AllowSend;
            _show.Enabled = changes.AllowShow;
            _delete.Enabled = changes.AllowDelete;
            _print.Enabled = changes.AllowPrint;
        }
    }
}
