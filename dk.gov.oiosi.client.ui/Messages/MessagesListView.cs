/*
 * Shows the messages of one folder at a time and keeps the rows in step with that folder while
 * other threads change it. ShowFolder, reached through FolderSelected, unhooks the previous folder
 * and each row's message, rebuilds the columns and rows, and subscribes again; each row's Tag is
 * its UIMessage. Folder and message events may arrive on any thread and are re-run on the
 * control's thread through Invoke before Items is touched. Changes of selection, a new folder
 * shown and a selected row removed all raise MessagesSelected with a fresh list, which drives the
 * toolbar, menus and context menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using dk.gov.oiosi.client.ui.Errors;
using dk.gov.oiosi.client.ui.Folders;
using dk.gov.oiosi.client.ui.UIMessageStore;

namespace dk.gov.oiosi.client.ui.Messages
{
    /// <summary>
    /// The list of the selected folder's messages, with the folder's columns. It follows the
    /// folder's changes, tells its selection to the toolbar and menus, is the source of drags onto
    /// the folder tree, shows a message on double click and sorts by a clicked column.
    /// </summary>
    public class MessagesListView : ListView, IMessageSelector
    {
        public event MessagesSelectedEventHandler MessagesSelected;

        private readonly IContainer components = new Container();
        private readonly MessageListViewContextMenuStrip _contextMenuStrip;
        /// <summary>
        /// One delegate instance per handler, used to subscribe, to unsubscribe and for the handler
        /// to re-invoke itself on the UI thread.
        /// </summary>
        private readonly UIMessageAddedEventHandler _messageAddedEventHandler;
        private readonly UIMessageRemovedEventHandler _messageRemovedEventHandler;
        private readonly UIMessageChangedEventHandler _messageChangedEventHandler;
        private Actions _actions;
        private UIFolder _folder;
        /// <summary>
        /// -1 means no column is sorted yet, so the first click on any column sorts ascending.
        /// </summary>
        private int _sortColumn = -1;
        private SortOrder _sortOrder = SortOrder.None;

        public MessagesListView()
        {
            View = View.Details;
            FullRowSelect = true;
            MultiSelect = true;
            HideSelection = false;

            _messageAddedEventHandler = OnMessageAdded;
            _messageRemovedEventHandler = OnMessageRemoved;
            _messageChangedEventHandler = OnMessageChanged;

            // The context menu is placed in components so that Dispose disposes it.
            _contextMenuStrip = new MessageListViewContextMenuStrip(components);
            // The context menu follows this list's selection, as the toolbar and the menu do.
            _contextMenuStrip.SetMessageSelector(this);
            ContextMenuStrip = _contextMenuStrip;

            SelectedIndexChanged += (sender, e) => RaiseMessagesSelected();
            ItemDrag += OnItemDrag;
            DoubleClick += OnDoubleClick;
            ColumnClick += OnColumnClick;
        }

        public void SetActions(Actions actions)
        {
            _actions = actions;
            _contextMenuStrip.SetActions(actions);
        }

        public void SetFolderSelector(IFolderSelector folderSelector)
        {
            folderSelector.FolderSelected += ShowFolder;
        }

        private IEnumerable<UIMessage> GetSelectedMessages()
        {
            // ToList takes a snapshot, so callers get a list that later selection changes do not
            // alter.
            return SelectedItems.Cast<ListViewItem>().Select(item => (UIMessage)item.Tag).ToList();
        }

        private void RaiseMessagesSelected()
        {
            MessagesSelected?.Invoke(GetSelectedMessages());
        }

        private void ShowFolder(UIFolder folder)
        {
            // On the first call no folder is shown yet, so there is nothing to unhook.
            if (_folder != null)
            {
                _folder.MessageAdded -= _messageAddedEventHandler;
                _folder.MessageRemoved -= _messageRemovedEventHandler;
            }
            // Unhooked before Items.Clear, so the messages of the previous folder no longer call
            // into this list.
            foreach (ListViewItem item in Items)
                ((UIMessage)item.Tag).UIMessageChanged -= _messageChangedEventHandler;

            _folder = folder;
            BeginUpdate();
            // Sorting is switched off before refilling, so rows come in the folder's order, and
            // the sort state is reset so the next column click starts ascending.
            ListViewItemSorter = null;
            _sortColumn = -1;
            _sortOrder = SortOrder.None;
            Items.Clear();
            // Each folder brings its own headers, so columns are rebuilt with the rows.
            Columns.Clear();
            Columns.AddRange(folder.Headers.ToArray());
            folder.MessageAdded += _messageAddedEventHandler;
            folder.MessageRemoved += _messageRemovedEventHandler;
            foreach (var message in folder.GetCurrentMessages())
                AddItem(message);
            EndUpdate();
            // Tells listeners about the now empty selection, so the toolbar and menus disable
            // their items.
            RaiseMessagesSelected();
        }

        private void AddItem(UIMessage message)
        {
            var item = new ListViewItem();
            message.SetListViewItemValues(item);
            // Subscribed per message, so OnMessageChanged can refresh that message's row.
            message.UIMessageChanged += _messageChangedEventHandler;
            Items.Add(item);
        }

        private ListViewItem FindItem(UIMessage message)
        {
            // Linear search by reference; null when the message has no row.
            return Items.Cast<ListViewItem>().FirstOrDefault(item => item.Tag == message);
        }

        #region folder and message events (raised on any thread)

        private void OnMessageAdded(UIMessage message)
        {
            // Events that arrive while the application closes are dropped, so nothing is invoked
            // on a closing form.
            if (ClientApplication.IsClosing())
                return;
            if (InvokeRequired)
            {
                // Invoke blocks the raising thread until the same handler has run here, where
                // InvokeRequired is false.
                Invoke(_messageAddedEventHandler, message);
                return;
            }
            // A message whose parent is not the folder shown, for example after a switch of
            // folder, gets no row.
            if (message.Parent == _folder)
                AddItem(message);
        }

        private void OnMessageRemoved(UIMessage message)
        {
            if (ClientApplication.IsClosing())
                return;
            if (InvokeRequired)
            {
                Invoke(_messageRemovedEventHandler, message);
                return;
            }
            // Unhooked even when no row is found, so the message keeps no link to this list.
            message.UIMessageChanged -= _messageChangedEventHandler;
            var item = FindItem(message);
            if (item != null)
            {
                Items.Remove(item);
                // The removed row may have been selected, so the selection is reported again.
                RaiseMessagesSelected();
            }
        }

        private void OnMessageChanged(UIMessage message)
        {
            if (ClientApplication.IsClosing())
                return;
            if (InvokeRequired)
            {
                Invoke(_messageChangedEventHandler, message);
                return;
            }
            var item = FindItem(message);
            // The row is updated in place, so its position and selection stay.
            if (item != null)
                message.UpdateListViewItemValues(item);
        }

        #endregion

        #region user events

        private void OnItemDrag(object sender, ItemDragEventArgs e)
        {
            var messages = GetSelectedMessages().ToArray();
            // The UIMessage array is what the folder tree's GetDropFolder reads, and Move is the
            // effect it accepts.
            if (messages.Length > 0)
                DoDragDrop(messages, DragDropEffects.Move);
        }

        private void OnDoubleClick(object sender, EventArgs e)
        {
            try
            {
                // Shows every selected message, not only the one clicked.
                _actions.Show(GetSelectedMessages());
            }
            catch (Exception ex)
            {
                ErrorWindow.ShowBlockingErrorWindow(ex);
            }
        }

        /// <summary>
        /// Example: the first click on column 2 sorts it ascending, a second click descending, a
        /// third ascending again; clicking another column starts that one ascending.
        /// </summary>
        private void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            // A second click on the same column turns the order around.
            _sortOrder = e.Column == _sortColumn && _sortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            _sortColumn = e.Column;
            // A new comparer is made on each click, since it holds the column and the order.
            ListViewItemSorter = new ItemComparer(_sortColumn, _sortOrder);
            Sort();
            try
            {
                // Draws the order arrow on the clicked column's header.
                this.SetSortIcon(_sortColumn, _sortOrder);
            }
            catch (Win32Exception)
            {
                // The arrow cannot be drawn where the header messages are not supported (Mono);
                // the list is sorted all the same.
            }
        }

        #endregion

        /// <summary>
        /// Compares two items by a column's value (the sub item's Tag, e.g. a DateTime), else by its text.
        /// </summary>
        private class ItemComparer : IComparer
        {
            private readonly int _column;
            private readonly SortOrder _order;

            public ItemComparer(int column, SortOrder order)
            {
                _column = column;
                _order = order;
            }

            public int Compare(object x, object y)
            {
                // SubItems[0] is the item itself, so column 0 compares the row's main text.
                var a = ((ListViewItem)x).SubItems[_column];
                var b = ((ListViewItem)y).SubItems[_column];
                // Example: two DateTime tags compare in time order; if b's tag is null or the two
                // types differ, the texts are compared in the current culture.
                int result = a.Tag is IComparable value && b.Tag != null && a.Tag.GetType() == b.Tag.GetType()
                    ? value.CompareTo(b.Tag)
                    : string.Compare(a.Text, b.Text, StringComparison.CurrentCulture);
                // Negating the result reverses the order.
                return _order == SortOrder.Descending ? -result : result;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the context menu; it is disposed only on an explicit Dispose, not
            // from the finalizer.
            if (disposing)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
