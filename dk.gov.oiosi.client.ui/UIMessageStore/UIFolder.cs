/*
 * Wraps a message store folder for a Windows Forms tree, building one TreeNode, a set of list
 * columns, child wrappers and UIMessage wrappers for its messages. During construction the
 * folder's name sets its type, subtype and drop action, and those then choose the node text, icon,
 * columns and what the user may do with its messages. Children are built recursively, so the top
 * folder's constructor builds the whole subtree, with each child's node added under its parent's
 * node. After that, store events keep the message list and the count in the node text up to date,
 * re-raise them as UI events, and can send new messages automatically. Move, delete, send and
 * reparse requests are checked against the folder's permissions and then handed to the shared
 * MessageStore.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using dk.gov.oiosi.client.MessageStore.RASP;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.client.ui.UIMessageStore
{
    /// <summary>
    /// Represents a folder in the RASP message store
    /// </summary>
    public class UIFolder
    {
        /// <summary>
        /// Raised after the new wrapper is in the message list and the node text is refreshed, and
        /// before any automatic send.
        /// </summary>
        public event UIMessageAddedEventHandler MessageAdded;
        /// <summary>
        /// Raised after the wrapper has been taken out of the message list.
        /// </summary>
        public event UIMessageRemovedEventHandler MessageRemoved;

        /// <summary>
        /// Denotes the set of possible actions to perform if a item in the user interface is dragged to a UIFolder instance
        /// </summary>
        public enum DropAction
        {
            /// <summary>
            /// No action possible
            /// </summary>
            NONE,
            /// <summary>
            /// Send a message
            /// </summary>
            SEND,
            /// <summary>
            /// Delete a message
            /// </summary>
            DELETE,
            /// <summary>
            /// Move a message
            /// </summary>
            MOVE
        }

        /// <summary>
        /// Defines the possible sub types of UIFolders
        /// </summary>
        public enum FolderSubType
        {
            /// <summary>
            /// Message directory
            /// </summary>
            NOTSEND,

            /// <summary>
            /// Message directory
            /// </summary>
            SENDING,

            /// <summary>
            /// Message directory
            /// </summary>
            SIGNED,

            /// <summary>
            /// Message directory
            /// </summary>
            RETURNED,

            /// <summary>
            /// Message directory
            /// </summary>
            INBOX,

            /// <summary>
            /// Message directory
            /// </summary>
            DELETED,

            /// <summary>
            /// Container for sub folders
            /// </summary>
            CONTAINER
        }

        /// <summary>
        /// Defines the possible types of UIFolders
        /// </summary>
        public enum FolderType
        {
            /// <summary>
            /// Outgoing folder
            /// </summary>
            OUTGOING,

            /// <summary>
            /// Delete folder
            /// </summary>
            DELETED
        }

        /// <summary>
        /// These names are matched exactly against IFolder.Name to pick the type, icon, columns and
        /// permissions, so a folder with any other name gets the default branches.
        /// </summary>
        public const string OUTGOING = "Udgående dokumenter";
        public const string DELETED = "Slettede dokumenter";
        public const string NOTSEND = "Ikke afsendte";
        public const string SENDING = "Under afsendelse";
        public const string SIGNED = "Kvitterede";
        public const string RETURNED = "Returnerede";
        /// <summary>
        /// Used only as a stopping name when GetDesiredFolderName walks up a group path.
        /// </summary>
        public const string ROOT = "Root";
        /// <summary>
        /// Receives every move, delete, send and reparse request, and is passed on unchanged to
        /// each child folder.
        /// </summary>
        private readonly MessageStore _messageStore;
        /// <summary>
        /// Set only by SetTypes; a name it does not recognise leaves the enum defaults, OUTGOING
        /// with subtype NOTSEND and drop action NONE.
        /// </summary>
        private FolderType _folderType;
        private FolderSubType _folderSubType;
        private readonly IFolder _folder;
        /// <summary>
        /// Its Tag points back to this instance, so tree code can get the UIFolder from a selected
        /// node.
        /// </summary>
        private TreeNode _node;
        private List<ColumnHeader> _headers;
        /// <summary>
        /// Locked on itself wherever event handlers or readers touch it after construction.
        /// </summary>
        protected List<UIMessage> _messages;
        /// <summary>
        /// Changed only through AutoSend, whose setter refuses folders that do not allow sending.
        /// </summary>
        private bool _autoSend;

        /// <summary>
        /// Null for the top folder, whose node is then not attached to any tree by this class.
        /// </summary>
        protected UIFolder _parent;
        protected List<UIFolder> _children;
        protected DropAction _dropAction;


        /// <summary>
        /// Builds a top-level folder and its whole subtree; the caller has to place the returned
        /// Node in a TreeView.
        /// </summary>
        public UIFolder(MessageStore messageStore, IFolder folder)
        {
            _folder = folder;
            _messageStore = messageStore;
            Initialize();
        }

        /// <summary>
        /// Used by CreateChildren; the parent has already built its node at this point, so the
        /// child can attach its own node to it.
        /// </summary>
        public UIFolder(MessageStore messageStore, IFolder folder, UIFolder parent)
        {
            _folder = folder;
            _parent = parent;
            _messageStore = messageStore;
            Initialize();
        }

        public IFolder Folder
        {
            get { return _folder; }
        }

        public FolderType Type
        {
            get { return _folderType; }
        }

        public FolderSubType SubType
        {
            get { return _folderSubType; }
        }

        public TreeNode Node
        {
            get { return _node; }
        }

        /// <summary>
        /// Returns the visible name of the folder, i.e. the Folder.Name
        /// </summary>
        public string Name
        {
            get { return _folder.Name; }
        }

        /// <summary>
        /// Returns true if the folder allows deletion of its direct messages 
        /// </summary>
        public bool AllowDelete
        {
            // Checks the name rather than the subtype, so only the SENDING folder refuses deletes.
            get
            {
                if (Name == SENDING)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns true if the folder allows sending messages from it's direct messages 
        /// </summary>
        public bool AllowSend
        {
            get
            {
                // Only NOTSEND and RETURNED allow sending; this one check gates SendMessage,
                // ReparseMessage and the AutoSend setter.
                switch (Name)
                {
                    case NOTSEND:
                        return true;
                    case RETURNED:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Sets or returns whether all messages added to the folder, will be send automatically
        /// </summary>
        public bool AutoSend
        {
            get { return _autoSend; }
            set
            {
                // Throws even when setting false, so AutoSend cannot be written at all on a folder
                // that does not allow sending.
                if (!AllowSend) throw new Exception("E-REF01421: Sending not allowed");
                _autoSend = value;
            }
        }

        /// <summary>
        /// Returns true if the folder allows showing of it's direct messages 
        /// </summary>
        public bool AllowShow
        {
            get
            {
                // Every name falls into the default branch, so this is always true.
                switch (Name)
                {
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Returns true if the folder allows printing of it's direct messages 
        /// </summary>
        public bool AllowPrint
        {
            get
            {
                if (Name == SENDING)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns true if the folder allows moving of it's direct messages 
        /// </summary>
        public bool AllowMove
        {
            get
            {
                // Uses the subtype set by SetTypes rather than the name, so SENDING, SIGNED,
                // RETURNED and CONTAINER folders return false.
                switch (_folderSubType)
                {
                    case FolderSubType.INBOX:
                        return true;
                    case FolderSubType.NOTSEND:
                        return true;
                    case FolderSubType.DELETED:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Returns the messages currently in the folder
        /// </summary>
        /// <returns>IEnumerable of the messages in the folder</returns>
        public IEnumerable<UIMessage> GetCurrentMessages()
        {
            // Returns a copy so callers can iterate while message events add to or remove from the
            // internal list; those events come on the store's threads, hence the lock.
            lock (_messages) return new List<UIMessage>(_messages);
        }

        /// <summary>
        /// Returns a list of all the folders found in the folder
        /// </summary>
        /// <returns>IEnumerable of folders</returns>
        public IEnumerable<UIFolder> GetCurrentChildFolders()
        {
            // Takes no lock, because the children list is filled once during construction and not
            // changed by the event handlers.
            return new List<UIFolder>(_children);
        }

        /// <summary>
        /// Returns the columns defining this folder
        /// </summary>
        public IEnumerable<ColumnHeader> Headers
        {
            // Headers and HeaderCollection return the same list, and through HeaderCollection
            // callers can change the columns this folder holds.
            get { return _headers; }
        }


        public IList<ColumnHeader> HeaderCollection
        {
            get { return _headers; }
        }


        public bool DropAble
        {
            get
            {
                // True for SEND, DELETE and MOVE; from SetTypes only the OUTGOING container and
                // unrecognised names end up as NONE.
                if (_dropAction == DropAction.NONE)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public DropAction FolderDropAction
        {
            get { return _dropAction; }
        }

        /// <summary>
        /// Function that allows the folder to decide if the delete message will be performed as a "true" delete, or a move to the delete folder
        /// </summary>
        public bool TrueDelete
        {
            get
            {
                // Only the DELETED folder type does a true delete; every other folder has messages
                // moved to the delete folder.
                if (_folderType == FolderType.DELETED)
                {
                    return true;
                }
                return false;
            }
        }

        public void MoveMessage(UIMessage message)
        {
            if (message == null) throw new NullArgumentException("The argument 'message' is null", "E-REF01422");
            // This folder is the move target, and this class makes no permission check before the
            // store call.
            _messageStore.MoveMessage(message, this);
        }

        public void DeleteMessage(UIMessage message)
        {
            if (message == null) throw new NullArgumentException("The argument 'message' is null", "E-REF01422");
            // The check uses this folder's own rule, so a message in SENDING cannot be deleted
            // through it.
            if (!AllowDelete)
            {
                throw new RaspMessageStoreDeleteViolationException(message.Name, "E-REF01423");
            }
            _messageStore.DeleteMessage(message);
        }

        public void SendMessage(UIMessage message)
        {
            if (message == null) throw new NullArgumentException("The argument 'message' is null", "E-REF01422");
            if (!AllowSend)
            {
                throw new RaspMessageStoreSendViolationException(message.Name, "E-REF01424");
            }
            _messageStore.SendMessage(message);
        }

        public void ReparseMessage(UIMessage message)
        {
            if (message == null) throw new NullArgumentException("The argument 'message' is null", "E-REF01422");
            // Reparsing has the same gate as sending, so it is refused outside NOTSEND and
            // RETURNED.
            if (!AllowSend)
            {
                throw new RaspMessageStoreSendViolationException(message.Name, "E-REF01424");
            }
            _messageStore.ReparseMessage(message);
        }



        #region Initialization

        private void Initialize()
        {
            // Order matters: types come first because node text, icon and columns depend on them;
            // the node exists before CreateChildren so children can attach to it; handlers are
            // subscribed last, once the node and message list are ready.
            SetTypes();
            CreateTreeNode();
            CreateColumnHeaders();
            CreateChildren();
            CreateMessages();
          
            _folder.FolderChanged += Folder_FolderChanged;
            _folder.MessageAdded += Folder_MessageAdded;
            _folder.MessageRemoved += Folder_MessageRemoved;

        }

        private void SetTypes()
        {
            // There is no default branch, so an unknown name keeps whatever values the fields
            // already hold.
            switch (_folder.Name)
            {
                case OUTGOING:
                    _folderType = FolderType.OUTGOING;
                    _folderSubType = FolderSubType.CONTAINER;
                    _dropAction = DropAction.NONE;
                    break;
                case NOTSEND:
                    _folderType = FolderType.OUTGOING;
                    _folderSubType = FolderSubType.NOTSEND;
                    _dropAction = DropAction.MOVE;
                    break;
                case SENDING:
                    _folderType = FolderType.OUTGOING;
                    _folderSubType = FolderSubType.SENDING;
                    _dropAction = DropAction.SEND;
                    break;
                case SIGNED:
                    _folderType = FolderType.OUTGOING;
                    _folderSubType = FolderSubType.SIGNED;
                    _dropAction = DropAction.MOVE;
                    break;
                case RETURNED:
                    _folderType = FolderType.OUTGOING;
                    _folderSubType = FolderSubType.RETURNED;
                    _dropAction = DropAction.MOVE;
                    break;
                case DELETED:
                    _folderType = FolderType.DELETED;
                    _folderSubType = FolderSubType.DELETED;
                    _dropAction = DropAction.DELETE;
                    break;
            }
        }

        private void CreateTreeNode()
        {
            // The same icon index is used for the selected and unselected states, so selection
            // does not change the icon.
            string nodeText = NameBuilder();
            int imageIndex = GetIconIndex();
            int selectedImageIndex = GetIconIndex();

            _node = new TreeNode(nodeText, imageIndex, selectedImageIndex);
            _node.Tag = this;

            // Only children attach themselves here; this works because the parent's _node was set
            // before its CreateChildren ran.
            if (_parent != null)
            {
                _parent._node.Nodes.Add(_node);
            }
        }

        private string NameBuilder()
        {
            // A container shows only its name; other folders add the store's message count, for
            // example a name followed by " (3)" for three messages.
            if (_folderSubType == FolderSubType.CONTAINER)
            {
                return _folder.Name;
            }
            else
            {
                StringBuilder nodeTextBuilder = new StringBuilder();
                nodeTextBuilder.Append(_folder.Name);
                nodeTextBuilder.Append(" (");
                // The count comes from the store folder's MessageCount, not from the size of
                // _messages.
                nodeTextBuilder.Append(_folder.MessageCount);
                nodeTextBuilder.Append(")");
                return nodeTextBuilder.ToString();
            }
        }

        private int GetIconIndex()
        {
            // The returned indices are positions in the GetImageList images; 5 and 6 are not
            // chosen here, and any unknown name gets 8, the last image.
            switch (_folder.Name)
            {
                case OUTGOING:
                    return (0);
                case NOTSEND:
                    return (1);
                case SENDING:
                    return (2);
                case SIGNED:
                    return (3);
                case RETURNED:
                    return (4);
                case DELETED:
                    return (7);
                default:
                    return (8);
            }
        }

        private void CreateColumnHeaders()
        {
            _headers = new List<ColumnHeader>();

            // The outgoing container gets an empty column list because it holds only sub folders.
            if (_folderType == FolderType.OUTGOING && _folderSubType == FolderSubType.CONTAINER)
            {
                return;
            }

            // The column set comes from the folder's Group path, not its own name, so a nested
            // folder shows the columns of its nearest known ancestor.
            var group = _folder.Group;
            var folderName = GetDesiredFolderName(group);
            // A group that resolves to ROOT or to an empty name matches no case and leaves the
            // column list empty.
            switch (folderName)
            {
                case NOTSEND:
                    CreateColumnHeader("Oprettet", 125, "TimeCreated"); 
                    CreateColumnHeader("DokumentId", 125, "DocumentId");
                    CreateColumnHeader("Modtager", 125, "Destination"); 
                    CreateColumnHeader("Modtagernummer", 125, "DestinationEndpointKey");
                    CreateColumnHeader("Type", 125, "DocumentTypeName");
                    break;
                case SENDING:
                    CreateColumnHeader("Afsendt", 125, "TimeSend");
                    CreateColumnHeader("DokumentId", 125, "DocumentId");
                    CreateColumnHeader("Status", 125, "MessageStatus");
                    CreateColumnHeader("Genafsendelser", 125, "ResendAttempts");
                    CreateColumnHeader("Modtager", 125, "Destination");
                    CreateColumnHeader("Modtagernummer", 125, "DestinationEndpointKey");
                    CreateColumnHeader("Type", 125, "DocumentTypeName");
                    break;
                case SIGNED:
                    CreateColumnHeader("Afsluttet", 125, "TimeSendCompleted");
                    CreateColumnHeader("DokumentId", 125, "DocumentId");
                    CreateColumnHeader("Modtager", 125, "Destination");
                    CreateColumnHeader("Modtagernummer", 125, "DestinationEndpointKey");
                    CreateColumnHeader("Type", 125, "DocumentTypeName");
                    break;
                case RETURNED:
                    CreateColumnHeader("Returneret", 125, "TimeSendCompleted");
                    CreateColumnHeader("DokumentId", 125, "DocumentId");
                    CreateColumnHeader("Årsag", 125, "ErrorMessageFormatted");
                    CreateColumnHeader("Modtager", 125, "Destination");
                    CreateColumnHeader("Modtagernummer", 125, "DestinationEndpointKey");
                    CreateColumnHeader("Type", 125, "DocumentTypeName");
                    break;
                case DELETED:
                    CreateColumnHeader("DokumentId", 125, "DocumentId");               
                    CreateColumnHeader("Type", 125, "DocumentTypeName");
                    break;
            }
        }

        /// <summary>
        /// Walks from the group directory up through its parents until a directory name matches a
        /// known folder name, and returns that name or an empty string. Example: for a group path
        /// ending in NOTSEND followed by one more sub directory, the first pass sees the sub
        /// directory, moves to its parent, and the second pass returns NOTSEND.
        /// </summary>
        public string GetDesiredFolderName(string group)
        {
            DirectoryInfo directory = new DirectoryInfo(group);
            string folderName = string.Empty;
            do
            {
                switch (directory.Name)
                {
                    case NOTSEND:
                    case SENDING:
                    case SIGNED:
                    case RETURNED:
                    case DELETED:
                    case ROOT:
                        folderName = directory.Name;
                        break;
                    default:
                        directory = directory.Parent;
                        break;
                }
            } while (string.IsNullOrEmpty(folderName) && directory.FullName.Length > 5);
            return folderName;
        }

        private void CreateColumnHeader(string text, int width, string name)
        {
            ColumnHeader header = new ColumnHeader();
            header.Text = text;
            header.Width = width;
            // Each column's Name is the key given by the caller, while Text is the heading shown
            // to the user.
            header.Name = name;

            _headers.Add(header);
        }

        private void CreateChildren()
        {
            _children = new List<UIFolder>();

            // Works on a copy of the store's current children, so sorting does not touch the
            // store's own collection.
            var folders = new List<IFolder>(_folder.GetCurrentChildren());
            // Only the outgoing container is sorted; the sub folders of any other folder keep the
            // order the store returned.
            if (_folderType == FolderType.OUTGOING && _folderSubType == FolderSubType.CONTAINER)
            { //Outgoing directories are shown in special order
                OutgoingSubFolderComparer uiFolderComparer = new OutgoingSubFolderComparer();
                folders.Sort(uiFolderComparer);
            }
            foreach (IFolder folder in folders)
            {
                // Each child's constructor builds its own subtree in turn, so the whole folder
                // tree is created by this recursion.
                UIFolder uiFolder = new UIFolder(_messageStore, folder, this);
                _children.Add(uiFolder);
            }
        }

        private void CreateMessages()
        {
            _messages = new List<UIMessage>();

            // Each wrapper gets this folder as its owner, the same as wrappers created later in
            // Folder_MessageAdded.
            foreach (IMessage message in _folder.GetCurrentMessages())
            {
                UIMessage uiMessage = new UIMessage(message, this);
                _messages.Add(uiMessage);
            }
        }

        #endregion Initialization

        /// <summary>
        /// Gets the ImageList that visualizes the UIFolder
        /// </summary>
        /// <returns>ImageList with 9 images that are used to display the UIFolder</returns>
        public static ImageList GetImageList()
        {
            // De to sidste skal ligge sidst

            return new ImageList()
            {
                Images =
        {
            icons.icon_udgaaende,
            icons.icon_ikke_afsendte,
            icons.icon_under_afsendelse,
            icons.icon_kvitterede,
            icons.icon_returnerede,
            icons.icon_indgaaende,
            icons.icon_indbakke,
            icons.icon_slettede,
            icons.icon_backup,
          }
            };
        }
        private delegate void UpdateNameCallBack();

        private void UpdateFolderName()
        {
            // Stops here while the application is closing, before anything touches the tree view.
            if (ClientApplication.IsClosing())
            {
                return;
            }

            // Store events can arrive off the UI thread. Invoke runs this method again on the UI
            // thread, where InvokeRequired is false and the text is updated, and the calling
            // thread waits until that has happened.
            if (_node.TreeView.InvokeRequired)
            {
                UpdateNameCallBack del = new UpdateNameCallBack(UpdateFolderName);
                _node.TreeView.Invoke(del);
            }
            else
            {
                _node.Text = NameBuilder();
            }
        }

        #region foldereventhandlers

        private void Folder_FolderChanged(IFolder folder)
        {
            // The handler checks its argument and ignores changes to other folders; nothing more
            // happens for this folder.
            if( folder == null) throw new NullArgumentException("The argument 'folder' is null", "E-REF01425");
            if (folder != _folder) return;
        }

        private void Folder_MessageAdded(IMessage message)
        {
            if (message == null) throw new NullArgumentException("The argument 'message' is null", "E-REF01422");
            UIMessage uiMessage = new UIMessage(message, this);
            // The lock keeps this add from overlapping GetCurrentMessages or a removal running on
            // another thread.
            lock (_messages) _messages.Add(uiMessage);
            UpdateFolderName();
            MessageAdded?.Invoke(uiMessage);
            // Auto-send runs after listeners have seen the message, and SendMessage checks
            // AllowSend again before passing it to the store.
            if (AutoSend)
            {
                SendMessage(uiMessage) ;
            }
        }

        private void Folder_MessageRemoved(IMessage message)
        {
            if (message == null) throw new NullArgumentException("message", "");
            UIMessage uiMessage;
            // The wrapper is found by its wrapped store message; an event for a message this
            // folder does not hold throws instead of being ignored.
            lock (_messages) uiMessage = _messages.Find(candidate => candidate.Message == message);
            if (uiMessage == null)
            {
                throw new RaspMessageStoreRemoveNotFoundException(message.Name, "E-REF01425");
            }
            UpdateFolderName();
            lock (_messages) _messages.Remove(uiMessage);
            // Listeners get the same wrapper instance that was passed with MessageAdded.
            MessageRemoved?.Invoke(uiMessage);
        }

        #endregion foldereventhandlers

        private class IngoingSubFolderComparer : IComparer<IFolder>
        {
            #region IComparer<IFolder> Members

            /// <summary>
            /// Ranks the two folders first and uses the culture-aware string comparison of names
            /// only when the ranks are equal.
            /// </summary>
            public int Compare(IFolder x, IFolder y)
            {
                int xVal = FolderNameToIntValue(x);
                int yVal = FolderNameToIntValue(y);

                if (xVal == yVal)
                {
                    return x.Name.CompareTo(y.Name);
                }
                else
                {
                    // The ranks are small non-negative numbers, so the difference cannot overflow
                    // and its sign gives the order.
                    return xVal - yVal;
                }
            }

            private int FolderNameToIntValue(IFolder folder)
            {
                // Every folder gets the same rank here, so this comparer orders folders by name
                // alone.
                return 1;
            }

            #endregion IComparer<IFolder> Members
        }

        /// <summary>
        /// Compares outgoing folders according to the predefined order:
        /// not sent, sending, signed, returned, others
        /// </summary>
        private class OutgoingSubFolderComparer : IComparer<IFolder>
        {
            #region IComparer<IFolder> Members

            /// <summary>
            /// Example: SIGNED against RETURNED gives 2 - 3 = -1, so SIGNED sorts first; two
            /// unrecognised names both rank 4 and are ordered by name.
            /// </summary>
            public int Compare(IFolder x, IFolder y)
            {
                int xVal = FolderNameToIntValue(x);
                int yVal = FolderNameToIntValue(y);

                if (xVal == yVal)
                {
                    return x.Name.CompareTo(y.Name);
                }
                else
                {
                    return xVal - yVal;
                }
            }

            private int FolderNameToIntValue(IFolder folder)
            {
                // This ranking puts NOTSEND, SENDING, SIGNED and RETURNED first, in that order,
                // and any other folder after them.
                switch (folder.Name)
                {
                    case NOTSEND:
                        return 0;
                    case SENDING:
                        return 1;
                    case SIGNED:
                        return 2;
                    case RETURNED:
                        return 3;
                    default:
                        return 4;
                }
            }

            #endregion IComparer<IFolder> Members
        }
    }
}
