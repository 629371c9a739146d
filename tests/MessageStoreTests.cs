using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using dk.zenlalin.common;
using dk.gov.oiosi.client.configuration;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileListener;
using dk.gov.oiosi.client.MessageStore.RASP;
using dk.gov.oiosi.client.ui.Configuration;
using dk.gov.oiosi.client.ui.UIMessageStore;
using dk.gov.oiosi.configuration;
using Xunit;

namespace tests
{
    /// <summary>
    /// The message store and the insert folder (issue 4): the store is started as the program
    /// does (default configuration, then UIMessageStore.MessageStore) on a temporary folder.
    /// </summary>
    public class MessageStoreTests : IDisposable
    {
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "klient-messagestore-tests-" + Guid.NewGuid().ToString("N"));
        private readonly List<Exception> _errors = new List<Exception>();

        public MessageStoreTests()
        {
            Directory.CreateDirectory(InsertDirectory);
            ConfigurationHandler.ConfigurationFile = Path.Combine(_directory, "Configuration.xml");
            // Set before the defaults run, which keep it: the store and insert folder of this test.
            ConfigurationHandlerClient.SaveConfigurationSection(new RaspMessageStoreConfiguration
            {
                RootDirectory = new DirectoryInfo(Path.Combine(_directory, "store")),
                TimedFileListenerConfigurations = { new TimedFileListenerConfiguration(new DirectoryInfo(InsertDirectory)) },
            });
            new SetupDefaultConfiguration(null).SetupAllSections();
            // A current network, so that the store's sending handler starts (with nothing to send).
            TestSupport.UseGatewayNetwork();
        }

        public void Dispose()
        {
            TestSupport.SetWhoami(null);
            Directory.Delete(_directory, true);
        }

        private string InsertDirectory => Path.Combine(_directory, "insert");

        [Fact]
        public void DroppedDocumentsAreStoredInNotSentAndReadBackAfterRestart()
        {
            var store = StartStore();
            foreach (var sample in new[] { "Invoice1.xml", "Invoice2.xml", "CreditNote.xml" })
                File.Copy(Sample(sample), Path.Combine(InsertDirectory, sample));
            File.WriteAllText(Path.Combine(InsertDirectory, "other.xml"), "<Catalogue xmlns=\"urn:example\"><ID>1</ID></Catalogue>");
            File.WriteAllText(Path.Combine(InsertDirectory, "notes.txt"), "not xml");

            // The file that is not XML is reported once and left in the insert folder.
            WaitFor(() => Directory.GetFiles(InsertDirectory).Length == 1 && _errors.Count == 1);
            Assert.Equal("notes.txt", Path.GetFileName(Directory.GetFiles(InsertDirectory).Single()));
            Thread.Sleep(1500);
            Assert.IsType<XmlException>(_errors.Single());

            var notSent = Folder(store, UIFolder.NOTSEND);
            Assert.Equal("Ikke afsendte (4)", notSent.Node.Text);
            var invoice = notSent.GetCurrentMessages().Single(m => m.DocumentId == "A00095679");
            Assert.Equal("Faktura", invoice.DocumentTypeName);
            Assert.Equal("Kunde Syd ApS", invoice.Destination);
            Assert.Equal("5798000000002", invoice.DestinationEndpoint);
            Assert.Equal("GLN", invoice.Message.Metadata.DestinationEndpointKeyType);
            Assert.Equal("5798000000099", invoice.SenderEndpoint);
            Assert.Equal((ulong)new FileInfo(invoice.DocumentPath).Length, invoice.DocumentSize);
            Assert.Equal("unknown", notSent.GetCurrentMessages().Single(m => m.DocumentId == "ukendt").DocumentTypeName);
            invoice.Message.Metadata.SetCustomPropertyValue("key", "value");
            store.Stop();

            // Restart on the folder that now holds the store.
            var restartedStore = StartStore();
            restartedStore.Stop();
            var restarted = Folder(restartedStore, UIFolder.NOTSEND);
            Assert.Equal(4, restarted.GetCurrentMessages().Count());
            var readBack = restarted.GetCurrentMessages().Single(m => m.DocumentId == "A00095679");
            Assert.Equal("Kunde Syd ApS", readBack.Destination);
            Assert.True(readBack.Message.Metadata.TryGetCustomPropertyValue("key", out var value) && value == "value");
            Assert.Equal("A00095679", readBack.GetDocument().GetElementsByTagName("cbc:ID")[0].InnerText);
        }

        [Fact]
        public void DeleteMovesToDeletedWhereItRemovesTheFilesAndSendingRefusesDelete()
        {
            File.Copy(Sample("Invoice1.xml"), Path.Combine(InsertDirectory, "a.xml"));
            File.Copy(Sample("CreditNote.xml"), Path.Combine(InsertDirectory, "b.xml"));
            var store = StartStore();
            WaitFor(() => Folder(store, UIFolder.NOTSEND).GetCurrentMessages().Count() == 2);
            store.Stop();
            var messages = Folder(store, UIFolder.NOTSEND).GetCurrentMessages().ToList();

            messages[0].Delete();
            var deleted = Folder(store, UIFolder.DELETED).GetCurrentMessages().Single();
            var path = deleted.DocumentPath;
            Assert.Equal(UIFolder.DELETED, Path.GetFileName(Path.GetDirectoryName(path)));
            Assert.True(File.Exists(path));
            deleted.Delete();
            Assert.Empty(Folder(store, UIFolder.DELETED).GetCurrentMessages());
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(path)));

            store.MoveMessage(messages[1], Folder(store, UIFolder.SENDING));
            var sending = Folder(store, UIFolder.SENDING).GetCurrentMessages().Single();
            Assert.Throws<RaspMessageStoreDeleteViolationException>(() => sending.Delete());
            Assert.True(File.Exists(sending.DocumentPath));
        }

        private dk.gov.oiosi.client.ui.UIMessageStore.MessageStore StartStore()
        {
            var store = new dk.gov.oiosi.client.ui.UIMessageStore.MessageStore((sender, e) => throw e, new Form());
            store.ExceptionThrown += (sender, e) => { lock (_errors) _errors.Add(e); };
            new TreeView().Nodes.AddRange(store.GetRootTreeNodes());
            store.Start();
            return store;
        }

        private static UIFolder Folder(dk.gov.oiosi.client.ui.UIMessageStore.MessageStore store, string name)
        {
            IEnumerable<UIFolder> All(UIFolder folder) => new[] { folder }.Concat(folder.GetCurrentChildFolders().SelectMany(All));
            return store.GetRootTreeNodes().Select(node => (UIFolder)node.Tag).SelectMany(All).Single(folder => folder.Name == name);
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        private static string Sample(string name, [CallerFilePath] string sourceFile = "") =>
            Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(sourceFile)), "samples", name);
    }
}
