/*
 * Keeps an in-memory folder tree in step with a file-system message store and exposes both through
 * the RASP message store interface. The constructor creates the root directory, opens the inner
 * FileSystemMessageStore, walks its groups to build Folder and Message objects, and creates one
 * timed file listener per configured directory. A file picked up by a listener goes through the
 * folder chooser into AddMessage. The inner store's MessageInserted event then wraps the stored
 * metadata in a Message under the folder that _folders holds for its group. Mutating calls change
 * the inner store first, then the in-memory tree, then raise the matching public event, and
 * failures are rewrapped in store-specific exceptions that carry an error code.
 */
using System;
using System.Collections.Generic;
using dk.gov.oiosi.client.MessageStore.PersistentStore;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileListener;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem.IO;
using dk.gov.oiosi.client.MessageStore.RASP.DocumentReader;
using dk.gov.oiosi.exception;
using System.IO;
using System.Xml;
using dk.gov.oiosi.client.MessageStore.RASP.Errors;
using dk.gov.oiosi.client.configuration;

namespace dk.gov.oiosi.client.MessageStore.RASP {
    /// <summary>
    /// Event handlers attached to this store run synchronously on whichever thread made the change,
    /// including the path where a file listener delivers a new message.
    /// </summary>
    class RaspMessageStore : IRaspMessageStore, IAsyncExceptionThrower {
        //Message store.
        private readonly FileSystemMessageStore<RaspMetadata> _messageStore;
        /// <summary>
        /// Root of the in-memory tree; RemoveFolder compares against this reference to refuse
        /// deleting it.
        /// </summary>
        private readonly Folder _rootFolder;

        /// <summary>
        /// Filled once by InitFileListeners during construction; StartListening and StopListening
        /// only iterate it.
        /// </summary>
        private readonly List<IFileListener<IRaspMetadata>> _fileListeners;

        /// <summary>
        /// Decides which folder receives each document a file listener finds (see OnFileAdded).
        /// </summary>
        private readonly IFolderChooser _folderChooser;

        //Map that maps from xml-group to instance of folder
        private readonly Dictionary<string, Folder> _folders;

        /// <summary>
        /// Read from the client configuration at construction; it supplies the root directory and
        /// the list of listener configurations.
        /// </summary>
        private readonly RaspMessageStoreConfiguration _config;

        /// <summary>
        /// One IOLayer instance is shared by the directory creation done here and by the inner
        /// FileSystemMessageStore.
        /// </summary>
        private readonly IOLayer _ioLayer;

        /// <summary>
        /// Raised only for listener errors forwarded by OnFileListenerError; exceptions from the
        /// public methods are thrown to their callers instead.
        /// </summary>
        public event AsyncExceptionThrownHandler ExceptionThrown;


        /// <exception cref="InitializeMessageStoreFailedException"></exception>
        public RaspMessageStore(IFolderChooser folderChooser, AsyncMainExceptionThrownHandler asyncExceptionThrownHandler) {
            _config = ConfigurationHandlerClient.GetConfigurationSection<RaspMessageStoreConfiguration>();
            _fileListeners = new List<IFileListener<IRaspMetadata>>();

            // Checked before any directory, store or listener is created, so a null chooser leaves
            // nothing half-built.
            _folderChooser = folderChooser ?? throw new NullArgumentException("The argument 'folderChooser' is null", "E-REF03221");
            _folders = new Dictionary<string, Folder>();

            _ioLayer = new IOLayer();


            DirectoryInfo dir = _config.RootDirectory;
            try {
                // The inner try wraps a directory-creation failure as
                // CreateDirectoryFailedException, which the outer catch wraps again, so callers
                // see InitializeMessageStoreFailedException with the directory error inside it.
                try {
                    //Create RASP directory if it doesn't exist.
                    _ioLayer.CreateDirectoryIfNotExists(dir);
                }
                catch (Exception e) {
                    throw new CreateDirectoryFailedException(dir, e, "E-REF03222");
                }

                //Initialize message store.
                _messageStore = new FileSystemMessageStore<RaspMetadata>(dir, _ioLayer, asyncExceptionThrownHandler);
                // Subscribed before the tree is built; OnMessageInserted looks folders up in
                // _folders, which BuildFolderTree fills in the next steps.
                _messageStore.MessageInserted += OnMessageInserted;

                //Build folder tree.
                DirectoryInfo storeRootDir = _messageStore.RootGroup;
                // The root folder takes its name and path from the inner store's root group
                // directory and has no parent; BuildFolderTree then registers it and every
                // descendant in _folders.
                _rootFolder = new Folder(storeRootDir.Name, storeRootDir.FullName, null);
                BuildFolderTree(_rootFolder);

                //Initialize wath dog for incoming messages.
                InitFileListeners(asyncExceptionThrownHandler);
            }
            catch (Exception exc) {
                // Any setup failure, including wrapped directory and tree-building errors,
                // surfaces as this single exception type.
                throw new InitializeMessageStoreFailedException(exc, "E-REF03223");
            }
        }


        /// <exception cref="InsertMessageFailedException"></exception>
        public void AddMessage(string name, IFolder parent, XmlDocument document, IRaspMetadata metadata) {
            // The argument checks sit outside the try, so they throw NullArgumentException
            // directly instead of being wrapped in InsertMessageFailedException.
            if (name == null) {
                throw new NullArgumentException("The argument 'name' is null", "E-REF03224");
            }

            if (parent == null) {
                throw new NullArgumentException("The argument 'parent' is null", "E-REF03225");
            }

            if (document == null) {
                throw new NullArgumentException("The argument 'document' is null", "E-REF03226");
            }

            if (metadata == null) {
                throw new NullArgumentException("The argument 'metadata' is null", "E-REF03227");
            }

            try {
                // Every insert gets a fresh Guid as its store id, so adding the same document
                // twice stores two separate entries.
                Guid id = Guid.NewGuid();

                // These casts assume the store's own Folder and RaspMetadata types; any other
                // implementation throws InvalidCastException, which the catch below wraps.
                Folder rParent = (Folder)parent;
                RaspMetadata rMetadata = (RaspMetadata)metadata;
                string group = rParent.Group;

                FileSystemMetadata<RaspMetadata> fsMetadata = new FileSystemMetadata<RaspMetadata>(id, name, group, rMetadata);

                _messageStore.Insert(document, fsMetadata);
                // update document size to the actual size of the file on the disk
                if (fsMetadata.DocumentSize != rMetadata.DocumentSize) {
                    rMetadata.DocumentSize = fsMetadata.DocumentSize;
                    _messageStore.Update(fsMetadata);
                }
            }
            catch (Exception exc) {
                // Any failure, including the casts and the inner store's Insert or Update, is
                // reported as InsertMessageFailedException for this parent and name.
                throw new InsertMessageFailedException(parent, name, exc, "E-REF03228");
            }
        }

        /// <exception cref="MessageNotFoundInStoreException"></exception>
        /// <exception cref="DeleteMessageFailedException"></exception>
        public void RemoveMessage(IMessage message) {
            if (message == null) {
                throw new NullArgumentException("The argument 'message' is null", "E-REF03229");
            }

            try {
                Message rMessage = (Message)message;
                Folder parent = (Folder)rMessage.Folder;

                // Membership is checked on the in-memory parent folder. A missing message raises
                // MessageNotFoundInStoreException, which the catch below still wraps in
                // DeleteMessageFailedException.
                if (!parent.ContainsMessage(rMessage)) {
                    throw new MessageNotFoundInStoreException(message, "E-REF03240");
                }

                IFileSystemMetadata<RaspMetadata> fsMetadata = rMessage.FileSystemMetadata;
                // Order matters: the entry is deleted from disk first, then dropped from the tree,
                // then announced. If Delete throws, the tree and subscribers are left unchanged.
                _messageStore.Delete(fsMetadata);
                parent.RemoveMessage(rMessage);

                FireMessageRemovedEvent(message);
            }
            catch (Exception exc) {
                throw new DeleteMessageFailedException(message, exc, "E-REF03230");
            }
        }

        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="MoveMessageFailedException"></exception>
        public void MoveMessage(IMessage message, IFolder targetFolder) {
            if (message == null) {
                throw new NullArgumentException("The argument 'message' is null", "E-REF03229");
            }

            if (targetFolder == null) {
                throw new NullArgumentException("The argument 'targetFolder' is null", "E-REF03231");
            }

            try {
                Folder srcFolder = (Folder)message.Folder;
                Folder trgFolder = (Folder)targetFolder;
                Message rMessage = (Message)message;
                // Reference comparison: moving a message into the folder it is already in returns
                // without calling SetFolder or raising MessageMoved.
                if (srcFolder == trgFolder) {
                    return;
                }

                // This method only calls SetFolder and raises MessageMoved; it makes no direct
                // call to the inner store.
                rMessage.SetFolder(trgFolder);
                FireMessageMovedEvent(message);
            }
            catch (Exception exc) {
                throw new MoveMessageFailedException(message, targetFolder, exc, "E-REF03232");
            }
        }

        public IFolder RootFolder => _rootFolder;


        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="InsertFolderFailedException"></exception>
        public IFolder AddFolder(string name, IFolder parent) {
            if (name == null) {
                throw new NullArgumentException("The argument 'name' is null", "E-REF03224");
            }

            if (parent == null) {
                throw new NullArgumentException("The argument 'parent' is null", "E-REF03225");
            }

            try {
                Folder rParent = (Folder)parent;
                Folder child = new Folder(name, name, rParent);

                // Duplicate names under one parent are rejected before anything is written; the
                // FolderExistsException is then wrapped in InsertFolderFailedException by the
                // catch.
                if (rParent.ContainsChildWithName(name)) {
                    throw new FolderExistsException(child, "E-REF03241");
                }

                // The group is created on disk first, then linked into the tree and registered in
                // _folders under its group, so messages stored in it can be resolved later.
                _messageStore.InsertGroup(rParent.Group, child.Group);
                rParent.AddChild(child);

                _folders.Add(child.Group, child);
                FireFolderAddedEvent(child);

                return child;

            }
            catch (Exception exc) {
                throw new InsertFolderFailedException(name, exc, "E-REF03233");
            }
        }

        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="DeleteFolderFailedException"></exception>
        public void RemoveFolder(IFolder folder) {
            if (folder == null) {
                throw new NullArgumentException("The argument 'folder' is null", "E-REF03234");
            }

            // Reference comparison against the root, done before the try, so this exception is
            // thrown unwrapped.
            if (folder == this._rootFolder) {
                throw new DeleteRootFolderAttemptedException(folder, "E-REF03235");
            }

            try {
                Folder rFolder = (Folder)folder;
                Folder parent = (Folder)rFolder.Parent;

                // Removal is depth-first: subfolders go first (recursively), then this folder's
                // messages, and the group is deleted only after its contents. Each removal raises
                // its own event, so subscribers see children removed before their parent. A
                // failure deep in the tree is wrapped once at every level on the way up.
                foreach (IFolder childFolder in folder.GetCurrentChildren()) {
                    RemoveFolder(childFolder);
                }

                foreach (IMessage child in folder.GetCurrentMessages()) {
                    RemoveMessage(child);
                }

                _messageStore.DeleteGroup(rFolder.Group);
                parent.RemoveChild(rFolder);

                FireFolderRemovedEvent(folder);
            }
            catch (Exception exc) {
                throw new DeleteFolderFailedException(folder, exc, "E-REF03236");
            }
        }


        /// <summary>
        /// Starts the listeners in configuration order; with no configured listeners this does
        /// nothing.
        /// </summary>
        public void StartListening() {
            foreach (IFileListener<IRaspMetadata> listener in _fileListeners) {
                listener.Start();
            }
        }

        public void StopListening() {
            foreach (IFileListener<IRaspMetadata> listener in _fileListeners) {
                listener.Stop();
            }
        }

        public IMessageStore<IFileSystemMetadata<RaspMetadata>> InnerMessageStore => this._messageStore;


        /// <exception cref="CreateInsertDirectoryFailedException"></exception>
        private void InitFileListeners(AsyncMainExceptionThrownHandler asyncExceptionThrownHandler) {
            try {
                // One reader instance is shared by every listener.
                RaspXmlDocumentReader reader = new RaspXmlDocumentReader();

                foreach (TimedFileListenerConfiguration conf in _config.TimedFileListenerConfigurations) {

                    try {
                        //Create listen directory if it doesn't exist.
                        _ioLayer.CreateDirectoryIfNotExists(conf.ListenDirectory);
                    }
                    catch (Exception exc) {
                        throw new CreateInsertDirectoryFailedException(conf.ListenDirectory, exc, "E-REF03237");
                    }

                    IFileListener<IRaspMetadata> listener = new TimedFileListener<IRaspMetadata>(reader, conf);
                    listener.FoundMessageEvent += OnFileAdded;
                    listener.ExceptionThrown += OnFileListenerError;

                    _fileListeners.Add(listener);
                }
            }
            catch (CreateInsertDirectoryFailedException exc) {
                // That failure is passed to the async handler instead of being thrown, so
                // construction still completes. Other exceptions propagate to the constructor's
                // catch.
                asyncExceptionThrownHandler(this, exc);
            }
        }

        /// <exception cref="ArgumentNullException"></exception>
        private void BuildFolderTree(Folder parentFolder) {
            try {
                string parentGroup = parentFolder.Group;
                // The folder is registered under its group before its contents are read. A second
                // folder with the same group makes Dictionary.Add throw, and that is wrapped in
                // BuildFolderTreeFailedException.
                this._folders.Add(parentGroup, parentFolder);

                // Only metadata whose Group equals this folder's group is loaded here. Each entry
                // becomes a Message whose later changes are routed to OnMessageChanged.
                foreach (IFileSystemMetadata<RaspMetadata> metadata in _messageStore.GetMessages(
                    delegate (IFileSystemMetadata<RaspMetadata> candidate) {
                        return candidate.Group == parentGroup;
                    })) {
                    Message message = new Message(metadata, parentFolder, this._messageStore);
                    message.MessageChanged += OnMessageChanged;
                    parentFolder.AddMessage(message);
                }

                // Recurses into each child group, so the whole directory tree is loaded
                // depth-first, with the same exception wrapping at each level.
                foreach (DirectoryInfo child in _messageStore.GetChildGroups(parentGroup)) {
                    Folder childFolder = new Folder(child.Name, child.FullName, parentFolder);
                    parentFolder.AddChild(childFolder);
                    BuildFolderTree(childFolder);
                }
            }
            catch (Exception exc) {
                throw new BuildFolderTreeFailedException(parentFolder, exc, "E-REF03238");
            }
        }

        /// <summary>
        /// Exceptions from the chooser or from AddMessage propagate back to the listener that
        /// raised FoundMessageEvent.
        /// </summary>
        private void OnFileAdded(IRaspMetadata metadata, XmlDocument document) {
            IFolder folder = this._folderChooser.SelectFolderToInsertNewMessage(metadata);
            this.AddMessage(metadata.Name, folder, document, metadata);
        }

        private void OnFileListenerError(object caller, Exception exception) {
            // Forwards the error with this store as sender; if nothing is subscribed, the error is
            // dropped.
            this.ExceptionThrown?.Invoke(this, exception);

        }

        private void OnMessageChanged(IMessage message) {
            Message rMessage = (Message)message;
            IFileSystemMetadata<RaspMetadata> fsMetadata = rMessage.FileSystemMetadata;

            // The changed metadata is persisted first. The message is then moved only if the
            // metadata's group no longer matches its current folder's group.
            _messageStore.Update(fsMetadata);

            string updatedGroup = fsMetadata.Group;

            if (rMessage.Folder.Group == fsMetadata.Group) {
                return;
            }

            if (!this._folders.TryGetValue(updatedGroup, out Folder folder)) {
                // A group with no registered folder throws FolderNotFoundException to whoever
                // raised MessageChanged; by then the metadata update has already been saved.
                throw new FolderNotFoundException(updatedGroup, "E-REF03239");
            }

            rMessage.SetFolder(folder);
        }

        /// <exception cref="FolderNotFoundException"></exception>
        private void OnMessageInserted(IFileSystemMetadata<RaspMetadata> metadata) {
            string group = metadata.Group;

            // The inserted metadata's group must already be in _folders, meaning it was created
            // through BuildFolderTree or AddFolder.
            if (!this._folders.TryGetValue(group, out Folder parent)) {
                throw new FolderNotFoundException(group, "E-REF03239");
            }

            Message newMessage = new Message(metadata, parent, this._messageStore);

            // getting actual document size
            if (metadata.DocumentSize != metadata.Data.DocumentSize) {
                // Copies the stored size into the RASP metadata and saves it again only when the
                // two differ, the same step AddMessage performs.
                metadata.Data.DocumentSize = metadata.DocumentSize;
                _messageStore.Update(metadata);
            }

            
            // The message is attached to its folder and subscribed before MessageAdded fires, so
            // handlers already find it in its folder.
            parent.AddMessage(newMessage);
            newMessage.MessageChanged += OnMessageChanged;

            FireMessageAddedEvent(newMessage);
        }

        #region Event handling
        
        /// <summary>
        /// Each event is raised synchronously through its Fire method below; with no subscribers a
        /// Fire call does nothing.
        /// </summary>
        public event MessageAddedEventHandler MessageAdded;
        public event MessageRemovedEventHandler MessageRemoved;
        public event MessageMovedEventHandler MessageMoved;
        public event FolderAddedEventHandler FolderAdded;
        public event FolderRemovedEventHandler FolderRemoved;

        private void FireMessageAddedEvent(IMessage message) {
            MessageAdded?.Invoke(message);
        }

        private void FireMessageMovedEvent(IMessage message) {
            MessageMoved?.Invoke(message);
        }

        private void FireMessageRemovedEvent(IMessage message) {
            MessageRemoved?.Invoke(message);
        }

        private void FireFolderAddedEvent(IFolder folder) {
            FolderAdded?.Invoke(folder);
        }

        private void FireFolderRemovedEvent(IFolder folder) {
            FolderRemoved?.Invoke(folder);
        }

        #endregion
    }
}
