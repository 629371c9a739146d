/*
 * Wraps the file operations of FileSystemMessageStore: creating directories, saving and loading
 * XML documents, metadata through XmlSerializer, and moves and deletes. Only LoadMetadata turns
 * failures into its own exception; the other methods let framework exceptions reach the caller.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem.IO
{
    /// <summary>
    /// The file operations of the file system store: directories, document files and metadata
    /// files (XmlSerializer).
    /// </summary>
    public class IOLayer
    {
        public void CreateDirectoryIfNotExists(DirectoryInfo directory)
        {
            // Checks by path, so a DirectoryInfo whose cached state is out of date still gives the
            // right answer; an existing directory is left untouched.
            if (!Directory.Exists(directory.FullName))
            {
                directory.Create();
            }
        }

        public void WriteDocument(XmlDocument document, FileInfo file)
        {
            document.Save(file.FullName);
        }

        public XmlDocument LoadDocument(FileInfo file)
        {
            XmlDocument document = new XmlDocument();
            // Keeps whitespace nodes, so the document is read back as it is stored.
            document.PreserveWhitespace = true;
            document.Load(file.FullName);
            return document;
        }

        public void WriteMetadata<T>(T metadata, FileInfo file)
        {
            // FileMode.Create truncates an existing file, so each write replaces the whole
            // metadata.
            using (FileStream stream = new FileStream(file.FullName, FileMode.Create, FileAccess.Write))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, metadata);
            }
        }

        /// <exception cref="LoadMetadataFailedException"></exception>
        public T LoadMetadata<T>(FileInfo file)
        {
            try
            {
                using (FileStream stream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (System.Exception exc)
            {
                // Wrapped twice: the inner exception carries the path, the outer one the error
                // code; the store's loader catches it as MainException and leaves that message
                // out.
                throw new LoadMetadataFailedException(new LoadMetadataFailedInnerException(file, exc), "E-REF03242");
            }
        }

        public FileInfo MoveFile(FileInfo file, DirectoryInfo target)
        {
            string path = Path.Combine(target.FullName, file.Name);
            // File.Move throws if a file with that name already exists in target.
            File.Move(file.FullName, path);
            return new FileInfo(path);
        }

        public void DeleteFile(FileInfo file)
        {
            File.Delete(file.FullName);
        }
    }
}
