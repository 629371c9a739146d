/*
 * Keeps the watched directory as a path string, so XmlSerializer can store it; the DirectoryInfo
 * view is derived from that path on each read and skipped by serialization.
 */
using System.IO;
using System.Xml.Serialization;

namespace dk.gov.oiosi.client.MessageStore.PersistentStore.FileListener
{
    /// <summary>
    /// The directory a TimedFileListener watches.
    /// </summary>
    public class TimedFileListenerConfiguration
    {
        public TimedFileListenerConfiguration()
        {
        }

        public TimedFileListenerConfiguration(DirectoryInfo listenDirectory)
        {
            ListenDirectory = listenDirectory;
        }

        public string ListenDirectoryPath { get; set; }

        [XmlIgnore]
        public DirectoryInfo ListenDirectory
        {
            // A null or empty path gives null, and each read builds a new DirectoryInfo.
            get => string.IsNullOrEmpty(ListenDirectoryPath) ? null : new DirectoryInfo(ListenDirectoryPath);
            set => ListenDirectoryPath = value?.FullName;
        }
    }
}
