using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileListener;

namespace dk.gov.oiosi.client.configuration
{
    /// <summary>
    /// Configuration of the message store: its root directory, the insert folders it listens on,
    /// and whether a document found there is sent at once.
    /// </summary>
    public class RaspMessageStoreConfiguration
    {
        public string RootDirectoryPath { get; set; }

        [XmlIgnore]
        public DirectoryInfo RootDirectory
        {
            get => string.IsNullOrEmpty(RootDirectoryPath) ? null : new DirectoryInfo(RootDirectoryPath);
            set => RootDirectoryPath = value?.FullName;
        }

        public List<TimedFileListenerConfiguration> TimedFileListenerConfigurations { get; set; } = new List<TimedFileListenerConfiguration>();

        public bool AutoSendOnInsert { get; set; }
    }
}
