/*
 * Builds a tree of folders, each holding child folders and messages in lists guarded by its own
 * lock. Readers get copies of those lists, so callers can iterate while other threads change the
 * folder. The add and remove methods change a list under the lock and raise FolderChanged,
 * MessageAdded or MessageRemoved only after releasing it, so handlers never run with the lock
 * held.
 */
using System.Collections.Generic;
using System.IO;

namespace dk.gov.oiosi.client.MessageStore.RASP
{
    /// <summary>
    /// A folder of the RASP message store. Its Group is the full path of its directory: a group
    /// given relative (a plain name) is taken below the parent's group.
    /// </summary>
    public class Folder : IFolder
    {
        private readonly string _name;
        private readonly string _group;
        private readonly Folder _parent;
        private readonly List<Folder> _children = new List<Folder>();
        private readonly List<Message> _messages = new List<Message>();
        /// <summary>
        /// Guards only this folder's two lists; a parent and its child each use their own lock.
        /// </summary>
        private readonly object _lock = new object();

        public event FolderChangedEventHandler FolderChanged;
        public event MessageAddedEventHandler MessageAdded;
        public event MessageRemovedEventHandler MessageRemoved;

        public Folder(string name, string group, Folder parent)
        {
            _name = name;
            // For example, parent group "/store" and group "inbox" give "/store/inbox"; a rooted
            // group replaces the parent's path, as Path.Combine does.
            _group = parent == null ? group : Path.Combine(parent.Group, group);
            _parent = parent;
        }

        public string Name => _name;

        public string Group => _group;

        public IFolder Parent => _parent;

        public int MessageCount
        {
            get
            {
                lock (_lock)
                {
                    return _messages.Count;
                }
            }
        }

        public IEnumerable<IFolder> GetCurrentChildren()
        {
            lock (_lock)
            {
                return new List<IFolder>(_children);
            }
        }

        public IEnumerable<IMessage> GetCurrentMessages()
        {
            lock (_lock)
            {
                return new List<IMessage>(_messages);
            }
        }

        public bool ContainsChildWithName(string name)
        {
            lock (_lock)
            {
                // Names are compared with the string == operator, so the check is ordinal and
                // case-sensitive.
                return _children.Exists(child => child.Name == name);
            }
        }

        public bool ContainsMessage(Message message)
        {
            lock (_lock)
            {
                return _messages.Contains(message);
            }
        }

        public void AddChild(Folder child)
        {
            lock (_lock)
            {
                // No duplicate check is made: adding the same child twice lists it twice.
                _children.Add(child);
            }
            FolderChanged?.Invoke(this);
        }

        public void RemoveChild(Folder child)
        {
            lock (_lock)
            {
                _children.Remove(child);
            }
            FolderChanged?.Invoke(this);
        }

        public void AddMessage(Message message)
        {
            lock (_lock)
            {
                _messages.Add(message);
            }
            MessageAdded?.Invoke(message);
        }

        public void RemoveMessage(Message message)
        {
            lock (_lock)
            {
                // The event is raised even when the message was not in the list.
                _messages.Remove(message);
            }
            MessageRemoved?.Invoke(message);
        }
    }
}
