/*
 * Builds the interface's folder list from the store's root folder. It first adds any missing
 * standard folders: outgoing with its four sub folders, and deleted. It then wraps each root child
 * named outgoing or deleted in a UIFolder and skips root children with any other name.
 * Constructing a UIFolder builds its whole subtree, so the four outgoing sub folders are picked
 * out of the outgoing UIFolder's children rather than the store's. Finally the outgoing folder is
 * swapped to the front of the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using dk.gov.oiosi.client.MessageStore;
using dk.gov.oiosi.client.MessageStore.RASP;
using dk.gov.oiosi.client.ui.UIMessageStore;


namespace dk.gov.oiosi.client.ui.UIMessageStore
{
    /// <summary>
    /// Represents the folders within the RASPMessageStore
    /// </summary>
    public class UIFolderStructure
    {
        /// <summary>
        /// Holds only the UIFolders for root children named outgoing or deleted, in the order the
        /// store listed them, until the constructor moves outgoing to the front.
        /// </summary>
        private readonly List<UIFolder> _rootFolders;

        private readonly UIFolder _deleteFolder;
        /// <summary>
        /// These four references stay null if the outgoing UIFolder has no child with the matching
        /// name.
        /// </summary>
        private readonly UIFolder _outboxFolder;
        private readonly UIFolder _sendingFolder;
        private readonly UIFolder _signedFolder;
        private readonly UIFolder _returnedFolder;
        /// <summary>
        /// Missing standard folders are created first, so the store should hold outgoing and
        /// deleted before the lookup below.
        /// </summary>
        public UIFolderStructure(MessageStore messageStore, IRaspMessageStore raspMessageStore)
        {
            IFolder rootFolder = raspMessageStore.RootFolder;

            _rootFolders = new List<UIFolder>();

            // Runs before the root children are enumerated, so any folder it adds can be picked up
            // by the loop below.
            CheckFolderStructure(raspMessageStore);

            foreach (var folder in rootFolder.GetCurrentChildren())
            {
                switch (folder.Name)
                {
                    case UIFolder.DELETED:

                        // Building this UIFolder also builds its tree node, column headers, child
                        // folders and message list in one go.
                        UIFolder deleteFolder = new UIFolder(messageStore, folder);
                        _rootFolders.Add(deleteFolder);
                        _deleteFolder = deleteFolder;

                        break;
                    case UIFolder.OUTGOING:

                        UIFolder outBoxFolder = new UIFolder(messageStore, folder);
                        _rootFolders.Add(outBoxFolder);


                        // The references are the same UIFolder instances that sit in the tree, so
                        // a caller holding one sees the same messages and events as the tree view.
                        foreach (var childFolder in outBoxFolder.GetCurrentChildFolders())
                        {
                            switch (childFolder.Name)
                            {
                                case UIFolder.NOTSEND:
                                    _outboxFolder = childFolder;
                                    break;
                                case UIFolder.SENDING:
                                    _sendingFolder = childFolder;
                                    break;
                                case UIFolder.SIGNED:
                                    _signedFolder = childFolder;
                                    break;
                                case UIFolder.RETURNED:
                                    _returnedFolder = childFolder;
                                    break;
                            }
                        }

                        break;

                }
            }
            // Moves the outgoing folder to the front of the root list. This assumes outgoing sits
            // in the first three entries; with only two entries and outgoing absent from both,
            // index 2 throws.
            if (RootFolders.ElementAt(0).Name != UIFolder.OUTGOING)
            {
                UIFolder temp = RootFolders.ElementAt(0);
                if (RootFolders.ElementAt(1).Name != UIFolder.OUTGOING)
                {
                    _rootFolders[0] = _rootFolders[2];
                    _rootFolders[2] = temp;
                }else
                {
                    _rootFolders[0] = _rootFolders[1];
                    _rootFolders[1] = temp;

                }
            }
        }

        /// <summary>
        /// Callers get the list after the reorder, with outgoing first whenever the swap below
        /// found it.
        /// </summary>
        public IEnumerable<UIFolder> RootFolders
        {
            get { return _rootFolders; }
        }

        public UIFolder DeleteFolder
        {
            get { return _deleteFolder; }
        }

        public UIFolder OutboxFolder
        {
            get { return _outboxFolder; }
        }

        public UIFolder SendingFolder
        {
            get { return _sendingFolder; }
        }

        public UIFolder SignedFolder
        {
            get { return _signedFolder; }
        }

        public UIFolder ReturnedFolder
        {
            get { return _returnedFolder;}
        }

        /// <summary>
        /// Checks the structure og the messagestore to ensure that the UI has the standard folders needed
        /// </summary>
        /// <param name="messageStore"></param>
        private void CheckFolderStructure(IRaspMessageStore messageStore)
        {
            // Only direct children of the root are inspected. An existing outgoing folder has its
            // sub folders checked, and a newly added one is checked the same way.
            IFolder rootFolder = messageStore.RootFolder;

            bool hasOutgoing = false;
            bool hasDeleted = false;

            foreach (var folder in rootFolder.GetCurrentChildren())
            {
                switch (folder.Name)
                {
                    case UIFolder.DELETED:
                        hasDeleted = true;
                        break;
                    case UIFolder.OUTGOING:
                        hasOutgoing = true;
                        CheckOutgoingFolderStructure(messageStore, folder);
                        break;
                }
            }
            if (!hasOutgoing)
            {
                // The folder returned by AddFolder is passed on directly, because the root's
                // children were enumerated before it existed.
                IFolder outgoingFolder = messageStore.AddFolder(UIFolder.OUTGOING, rootFolder);
                CheckOutgoingFolderStructure(messageStore, outgoingFolder);
            }
            if (!hasDeleted)
            {
                messageStore.AddFolder(UIFolder.DELETED, rootFolder);
            }
        }

        /// <summary>
        /// Check that the outgoing folder contains all the expected folders.
        /// </summary>
        /// <param name="messageStore"></param>
        /// <param name="outgoingFolder">The outgoing folder to be checked</param>
        private void CheckOutgoingFolderStructure(IRaspMessageStore messageStore, IFolder outgoingFolder)
        {
            // Each flag records whether a direct child has exactly that name. A C# string switch
            // compares ordinally, so a name differing only in case counts as missing and another
            // folder is added.
            bool hasNonsent = false;
            bool hasSending = false;
            bool hasSigned = false;
            bool hasReturned = false;

            foreach (var folder in outgoingFolder.GetCurrentChildren())
            {
                switch (folder.Name)
                {
                    case UIFolder.NOTSEND:
                        hasNonsent = true;
                        break;
                    case UIFolder.SENDING:
                        hasSending = true;
                        break;
                    case UIFolder.SIGNED:
                        hasSigned = true;
                        break;
                    case UIFolder.RETURNED:
                        hasReturned = true;
                        break;
                }
            }
            // Missing folders are added in the order not sent, sending, signed, returned; children
            // with other names are left untouched.
            if (!hasNonsent)
            {
                messageStore.AddFolder(UIFolder.NOTSEND, outgoingFolder);
            }
            if (!hasSending)
            {
                messageStore.AddFolder(UIFolder.SENDING, outgoingFolder);
            }
            if (!hasSigned)
            {
                messageStore.AddFolder(UIFolder.SIGNED, outgoingFolder);
            }
            if (!hasReturned)
            {
                messageStore.AddFolder(UIFolder.RETURNED, outgoingFolder);
            }
        }
    }
}
