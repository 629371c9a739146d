/*
 * The tests run the message store on a temporary insert folder, using helpers such as StartStore,
 * Insert, Folder, PumpUntil and Errors, and read back the store's UI folders: not sent, deleted
 * and sending. They check that dropped documents are parsed into message fields and that these
 * fields and custom metadata survive a restart. They also check that reparse reads an edited file
 * again, and that delete moves a message from not sent to deleted, removes it from deleted and is
 * refused in sending. The last test checks that a configuration change on the certificate network
 * does not start sending a message waiting in the sending folder.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using dk.gov.oiosi.client.MessageStore.RASP;
using dk.gov.oiosi.client.ui.Messages;
using dk.gov.oiosi.client.ui.UIMessageStore;
using dk.zenlalin.common;
using Xunit;
using static tests.TestSupport;

namespace tests
{
    /// <summary>
    /// The message store and the insert folder, on a temporary folder: documents dropped there are
    /// stored, read back after a restart, reparsed, deleted and moved.
    /// </summary>
    public class MessageStoreTests : UiStoreTest
    {
        [Fact]
        public void DroppedDocumentsAreStoredInNotSentAndReadBackAfterRestart()
        {
            // Written before the store starts, so that no poll reads a file half written.
            foreach (var sample in new[] { "Invoice1.xml", "Invoice2.xml", "CreditNote.xml" })
                File.Copy(Sample(sample), Path.Combine(InsertDirectory, sample));
            // Well-formed XML with an unrecognised root is stored too: four XML files are dropped
            // and the folder later shows four messages.
            File.WriteAllText(Path.Combine(InsertDirectory, "other.xml"), "<Catalogue xmlns=\"urn:example\"><ID>1</ID></Catalogue>");
            // This file is not XML; it must end up as the only file left in the insert folder and
            // as the only error reported.
            File.WriteAllText(Path.Combine(InsertDirectory, "notes.txt"), "not xml");
            var store = StartStore();

            // The file that is not XML is reported once and left in the insert folder.
            Assert.True(PumpUntil(() => Directory.GetFiles(InsertDirectory).Length == 1 && Errors.Count == 1));
            Assert.Equal("notes.txt", Path.GetFileName(Directory.GetFiles(InsertDirectory).Single()));
            // The pause lets further polls run; Errors.Single then shows that the text file was
            // not reported a second time.
            Thread.Sleep(1500);
            Assert.IsType<XmlException>(Errors.Single());

            var notSent = Folder(store, UIFolder.NOTSEND);
            // The folder's label includes its message count, here the four stored XML files.
            Assert.Equal("Ikke afsendte (4)", notSent.Node.Text);
            var invoice = notSent.GetCurrentMessages().Single(m => m.DocumentId == "A00095679");
            Assert.Equal("Faktura", invoice.DocumentTypeName);
            Assert.Equal("Kunde Syd ApS", invoice.Destination);
            Assert.Equal("5798000000002", invoice.DestinationEndpoint);
            Assert.Equal("GLN", invoice.Message.Metadata.DestinationEndpointKeyType);
            Assert.Equal("5798000000099", invoice.SenderEndpoint);
            // DocumentSize must equal the stored file's length on disk, cast to ulong to match the
            // property's type.
            Assert.Equal((ulong)new FileInfo(invoice.DocumentPath).Length, invoice.DocumentSize);
            Assert.Equal("unknown", notSent.GetCurrentMessages().Single(m => m.DocumentId == "ukendt").DocumentTypeName);
            // The custom property is set before Stop, so finding it after the restart shows that
            // metadata is saved with the message.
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
            // GetDocument loads the stored XML, and the first cbc:ID in it is the invoice number.
            Assert.Equal("A00095679", readBack.GetDocument().GetElementsByTagName("cbc:ID")[0].InnerText);
        }

        [Fact]
        public void ReparseReadsTheDocumentAgainFromDisk()
        {
            var store = StartStore();
            var message = Insert(store, "Invoice1.xml");
            Assert.Equal("Kunde Nord A/S", message.Destination);
            // The stored file is edited on disk; the message keeps the old destination until it is
            // reparsed.
            File.WriteAllText(message.DocumentPath, File.ReadAllText(message.DocumentPath).Replace("Kunde Nord A/S", "Kunde Vest A/S"));

            // Reparse must read the file again, so the destination becomes the edited name.
            new Actions().Reparse(new[] { message });
            store.Stop();
            Assert.Equal("Kunde Vest A/S", Folder(store, UIFolder.NOTSEND).GetCurrentMessages().Single().Destination);
        }

        [Fact]
        public void DeleteMovesToDeletedWhereItRemovesTheFilesAndSendingRefusesDelete()
        {
            File.Copy(Sample("Invoice1.xml"), Path.Combine(InsertDirectory, "a.xml"));
            File.Copy(Sample("CreditNote.xml"), Path.Combine(InsertDirectory, "b.xml"));
            var store = StartStore();
            // The test waits until both dropped files are stored before stopping the store and
            // working on the messages.
            Assert.True(PumpUntil(() => Folder(store, UIFolder.NOTSEND).GetCurrentMessages().Count() == 2));
            store.Stop();
            var messages = Folder(store, UIFolder.NOTSEND).GetCurrentMessages().ToList();

            // Deleting from not sent moves the message to the deleted folder: its file now sits in
            // a directory named UIFolder.DELETED and still exists.
            messages[0].Delete();
            var deleted = Folder(store, UIFolder.DELETED).GetCurrentMessages().Single();
            var path = deleted.DocumentPath;
            Assert.Equal(UIFolder.DELETED, Path.GetFileName(Path.GetDirectoryName(path)));
            Assert.True(File.Exists(path));
            // Deleting again from the deleted folder removes the message from the store and
            // removes its file from disk, leaving that directory empty.
            deleted.Delete();
            Assert.Empty(Folder(store, UIFolder.DELETED).GetCurrentMessages());
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(path)));

            // In the sending folder, Delete throws RaspMessageStoreDeleteViolationException and
            // the document file stays on disk.
            store.MoveMessage(messages[1], Folder(store, UIFolder.SENDING));
            var sending = Folder(store, UIFolder.SENDING).GetCurrentMessages().Single();
            Assert.Throws<RaspMessageStoreDeleteViolationException>(() => sending.Delete());
            Assert.True(File.Exists(sending.DocumentPath));
        }

        [Fact]
        public void ConfigurationChangedOnTheCertificateNetworkWithoutASendCertificateLeavesSendingStopped()
        {
            File.Copy(Sample("Invoice1.xml"), Path.Combine(InsertDirectory, "a.xml"));
            var store = StartStore();
            Assert.True(PumpUntil(() => Folder(store, UIFolder.NOTSEND).GetCurrentMessages().Any()));
            store.Stop();
            store.MoveMessage(Folder(store, UIFolder.NOTSEND).GetCurrentMessages().Single(), Folder(store, UIFolder.SENDING));
            // The whoami answer offers only a RASP_LOCAL network, named as the certificate
            // network, whose address is loopback port 1.
            SetWhoami(new GatewayClient.WhoamiResult(true, 200, new GatewayClient.WhoamiResultNetworks("rasp",
                new[] { new Network("rasp", "Certifikatnetværket", NetworkType.RASP_LOCAL, "http://127.0.0.1:1/") }), null));

            // ConfigurationChanged is where the store could start sending the message waiting in
            // the sending folder.
            store.ConfigurationChanged();

            var sending = Folder(store, UIFolder.SENDING).GetCurrentMessages().Single();
            // PumpUntil must time out: the message status stays empty for the whole wait, so no
            // sending was started.
            Assert.False(PumpUntil(() => sending.Message.Metadata.MessageStatus != "", 3));
            store.Stop();
        }
    }
}
