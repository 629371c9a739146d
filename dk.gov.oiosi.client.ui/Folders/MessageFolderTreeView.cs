/*
 * Presents the message store's folders as a tree and turns what the user does on it into folder
 * selection and message operations. SetMessageStore fills the tree from the store's root nodes,
 * and DefaultSelect then picks the not sent folder by name; both re-run themselves on the
 * control's thread when called elsewhere. Selecting a node raises FolderSelected with the UIFolder
 * held in the node's Tag. While dragging, GetDropFolder reads a UIMessage array from the drag data
 * and decides both the cursor effect and the folder the drop acts on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using dk.gov.oiosi.client.ui.Errors;
using dk.gov.oiosi.client.ui.UIMessageStore;

namespace dk.gov.oiosi.client.ui.Folders
{
    /// <summary>
    /// The tree of the message store's folders. Selecting a node selects its folder; messages
    /// dragged from the message list onto a folder are sent, deleted or moved as the folder's
    /// drop action says.
    /// </summary>
    public class MessageFolderTreeView : TreeView, IFolderSelector
    {
        public event FolderSelectedEventHandler FolderSelected;

        public MessageFolderTreeView()
        {
            // Keeps the selected folder highlighted while focus is in the message list.
            HideSelection = false;
            // Without AllowDrop the DragOver and DragDrop handlers are never raised.
            AllowDrop = true;
            AfterSelect += OnAfterSelect;
            DragOver += OnDragOver;
            DragDrop += OnDragDrop;
        }

        /// <summary>
        /// Shows the store's folders. May be called from any thread.
        /// </summary>
        public void SetMessageStore(UIMessageStore.MessageStore messageStore)
        {
            if (InvokeRequired)
            {
                // Invoke is synchronous, so the caller waits until the tree has been filled.
                Invoke((MethodInvoker)(() => SetMessageStore(messageStore)));
                return;
            }
            // BeginUpdate and EndUpdate hold back repainting while nodes are replaced; Clear comes
            // first so a second call does not duplicate folders.
            BeginUpdate();
            Nodes.Clear();
            ImageList = UIFolder.GetImageList();
            Nodes.AddRange(messageStore.GetRootTreeNodes());
            ExpandAll();
            EndUpdate();
        }

        /// <summary>
        /// Selects the not sent folder. May be called from any thread.
        /// </summary>
        public void DefaultSelect()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)DefaultSelect);
                return;
            }
            // If no folder has that name, the current selection stays; setting SelectedNode raises
            // AfterSelect and so FolderSelected.
            var node = FindNode(Nodes, UIFolder.NOTSEND);
            if (node != null)
                SelectedNode = node;
        }

        /// <summary>
        /// Depth-first search that returns the first node whose folder has the name, or null; nodes
        /// without a UIFolder tag are not matched, but their children are still searched.
        /// </summary>
        private static TreeNode FindNode(TreeNodeCollection nodes, string folderName)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag is UIFolder folder && folder.Name == folderName)
                    return node;
                var found = FindNode(node.Nodes, folderName);
                if (found != null)
                    return found;
            }
            return null;
        }

        private void OnAfterSelect(object sender, TreeViewEventArgs e)
        {
            // e.Node may be null, and a node without a UIFolder tag raises nothing.
            if (e.Node?.Tag is UIFolder folder)
                FolderSelected?.Invoke(folder);
        }

        /// <summary>
        /// The folder under the mouse, if it takes dropped messages other than its own.
        /// </summary>
        private UIFolder GetDropFolder(DragEventArgs e, out UIMessage[] messages)
        {
            // The as cast gives null when the drag carries no UIMessage array, for example data
            // dragged in from another program.
            messages = e.Data.GetData(typeof(UIMessage[])) as UIMessage[];
            // e.X and e.Y are screen coordinates, so they are turned into client coordinates
            // before the hit test.
            var node = GetNodeAt(PointToClient(new Point(e.X, e.Y)));
            if (messages == null || !(node?.Tag is UIFolder folder) || !folder.DropAble)
                return null;
            // Example: dragging two messages that are both already in a folder onto that folder
            // gives null, so no drop; if one comes from another folder, the folder is a target.
            return Array.TrueForAll(messages, message => message.Parent == folder) ? null : folder;
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            // Only Move is offered, the same effect the message list starts its drag with.
            e.Effect = GetDropFolder(e, out _) != null ? DragDropEffects.Move : DragDropEffects.None;
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            try
            {
                var folder = GetDropFolder(e, out var messages);
                if (folder == null)
                    return;
                // A selection can mix messages already in the folder with others, so each message
                // is checked on its own.
                foreach (var message in messages)
                {
                    if (message.Parent == folder)
                        continue;
                    // Drop actions other than these three do nothing.
                    switch (folder.FolderDropAction)
                    {
                        case UIFolder.DropAction.SEND:
                            message.Send();
                            break;
                        case UIFolder.DropAction.DELETE:
                            message.Delete();
                            break;
                        case UIFolder.DropAction.MOVE:
                            // Messages that do not allow moving are left where they are, without
                            // notice.
                            if (message.AllowMove)
                                folder.MoveMessage(message);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop; messages handled before it keep their change.
                ErrorWindow.ShowBlockingErrorWindow(ex);
            }
        }
    }
}
