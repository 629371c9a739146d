/*
 * Builds a Windows Forms context menu for a message list, with items for sending, showing,
 * deleting and reparsing the selected messages. Once a message selector is set, each new selection
 * is copied into a private list, and an AllowsChanges object built on the same selector raises
 * updates that switch the items on or off. Each click passes the stored selection to the Actions
 * object given through SetActions. Every handler catches any exception and shows it in a blocking
 * error window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using dk.gov.oiosi.client.ui.Errors;
using dk.gov.oiosi.client.ui.UIMessageStore;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.client.ui.Messages
{
    internal class MessageListViewContextMenuStrip : ContextMenuStrip
    {
        private readonly ToolStripMenuItem _sendToolStripMenuItem;
        private readonly ToolStripMenuItem _showToolStripMenuItem;
        private readonly ToolStripMenuItem _deleteToolStripMenuItem;
        private readonly ToolStripMenuItem _reparseToolStripMenuItem;
        private IMessageSelector _messageSelector;
        /// <summary>
        /// Holds the latest selection and is replaced on each MessagesSelected event. It starts
        /// empty, so a click before any selection passes an empty list.
        /// </summary>
        private readonly List<UIMessage> _selectedMessages;
        private Actions _actions;
        private AllowsChanges _allowsChanges;

        public MessageListViewContextMenuStrip(IContainer container)
            : base(container)
        {
            _selectedMessages = new List<UIMessage>();

            _sendToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "sendToolStripMenuItem",
                Size = new System.Drawing.Size(127, 22),
                Text = "Afsend"
            };
            _sendToolStripMenuItem.Click += OnSendClick;

            _showToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "showToolStripMenuItem",
                Size = new System.Drawing.Size(127, 22),
                Text = "Vis"
            };
            _showToolStripMenuItem.Click += OnShowClick;

            _deleteToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "deleteToolStripMenuItem",
                Size = new System.Drawing.Size(127, 22),
                Text = "Slet"
            };
            _deleteToolStripMenuItem.Click += OnDeleteClick;

            _reparseToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "reparseToolStripMenuItem",
                Size = new System.Drawing.Size(127, 22),
                Text = "Genindlæs"
            };
            _reparseToolStripMenuItem.Click += OnReparseClick;

            Items.AddRange(new ToolStripItem[]
            {
                _sendToolStripMenuItem,
                _showToolStripMenuItem,
                _deleteToolStripMenuItem,
                _reparseToolStripMenuItem
            });

            // All items start disabled and the reparse item hidden. They stay that way until
            // AllowsChanges raises its first update.
            _sendToolStripMenuItem.Enabled = false;
            _deleteToolStripMenuItem.Enabled = false;
            _showToolStripMenuItem.Enabled = false;
            _reparseToolStripMenuItem.Visible = _reparseToolStripMenuItem.Enabled = false;
        }

        /// <summary>
        /// Subscribes to the selector's selection events and wraps the same selector in a new
        /// AllowsChanges, whose updates drive the item states through OnAllowsUpdated.
        /// </summary>
        public void SetMessageSelector(IMessageSelector messageSelector)
        {
            _messageSelector = messageSelector;
            _messageSelector.MessagesSelected += OnMessagesSelected;
            _allowsChanges = new AllowsChanges(_messageSelector);
            _allowsChanges.AllowsUpdated += OnAllowsUpdated;
        }

        public void SetActions(Actions actions)
        {
            // A null argument is rejected with a NullArgumentException carrying the code
            // E-REF01301, so the click handlers can rely on _actions once this has succeeded.
            _actions = actions ?? throw new NullArgumentException("The argument 'actions' are null", "E-REF01301");
        }

        private void OnAllowsUpdated(AllowsChanges changes)
        {
            try
            {
                _sendToolStripMenuItem.Enabled = changes.AllowSend;
                _deleteToolStripMenuItem.Enabled = changes.AllowDelete;
                _showToolStripMenuItem.Enabled = changes.AllowShow;
                // Reparse has no flag of its own. It is shown and enabled exactly when sending is
                // allowed, and hidden otherwise.
                _reparseToolStripMenuItem.Visible = _reparseToolStripMenuItem.Enabled = changes.AllowSend;
            }
            catch (Exception ex)
            {
                ErrorWindow.ShowBlockingErrorWindow(ex);
            }
        }

        private void OnMessagesSelected(IEnumerable<UIMessage> messages)
        {
            try
            {
                // The list is cleared before adding, so it holds only the most recent selection.
                // The click handlers always pass this same list instance to the actions.
                _selectedMessages.Clear();
                _selectedMessages.AddRange(messages);
            }
            catch (Exception ex)
            {
                ErrorWindow.ShowBlockingErrorWindow(ex);
            }
        }

        /// <summary>
        /// Delete, send and show all follow one pattern: hand the current selection to the matching
        /// action and show any exception instead of letting it escape the click event.
        /// </summary>
        private void OnDeleteClick(object sender, EventArgs e)
        {
            try
            {
                _actions.Delete(_selectedMessages);
            }
            catch (Exception ex)
            {
                ErrorWindow.ShowBlockingErrorWindow(ex);
            }
        }

        private void OnSendClick(object sender, EventArgs e)
        {
            try
            {
                _actions.Send(_selectedMessages);
            }
            catch (Exception ex)
            {
                ErrorWindow.ShowBlockingErrorWindow(ex);
            }
        }

        private void OnShowClick(object sender, EventArgs e)
        {
            try
            {
                _actions.Show(_selectedMessages);
            }
            catch (Exception ex)
            {
                ErrorWindow.ShowBlockingErrorWindow(ex);
            }
        }

        /// <summary>
        /// Reparse alone switches to the wait cursor while the action runs. The cursor is saved
        /// first and restored in finally, so it comes back whether the action returns or throws.
        /// </summary>
        private void OnReparseClick(object sender, EventArgs e)
        {
            Cursor oldCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                _actions.Reparse(_selectedMessages);
                return;
            }
            catch (Exception ex)
            {
                ErrorWindow.ShowBlockingErrorWindow(ex);
                return;
            }
            finally
            {
                Cursor.Current = oldCursor;
            }
        }
    }
}
