using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using dk.gov.oiosi.client.configuration;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileListener;
using dk.gov.oiosi.client.ui.Configuration;
using dk.gov.oiosi.client.ui.Messages;
using dk.gov.oiosi.client.ui.UIMessageStore;
using dk.gov.oiosi.configuration;
using dk.zenlalin.common;
using Newtonsoft.Json;
using Xunit;

namespace tests
{
    /// <summary>
    /// Showing a message (issue 7): "Vis" on a message stored through the insert folder.
    /// </summary>
    public class ViewerTests : UiStoreTest
    {
        [Fact]
        public void ShowFillsTheViewerFromTheStoredMessageAndWritesTheDocumentAsHtml()
        {
            RunOnSta(() =>
            {
                var store = StartStore();
                var message = Insert(store, "Invoice1.xml");

                new Actions().Show(new[] { message });
                var viewer = Application.OpenForms.OfType<MessageViewer>().Single();
                Assert.StartsWith("Faktura, A00095678 (til: " + message.Destination + ")", viewer.Text);
                Assert.Contains("A00095678", Field<dk.gov.oiosi.client.ui.Messages.StatusBar>(viewer, "informationBar1").Controls[0].Text);
                var htmlFile = Field<List<string>>(Field<XHTMLviewer>(viewer, "browser"), "_temporaryFilePaths").Single();
                Assert.Contains("A00095678", File.ReadAllText(htmlFile));
                // Not sent: no public id, so no receipt.
                Assert.False(Field<ToolStripButton>(viewer, "btnToolstripPublicReceipt").Enabled);
                viewer.Close();

                message.Message.Metadata.SendDocumentResponseJson = JsonConvert.SerializeObject(
                    new GatewaySendDocumentResult(200, true, "SENT", "Sendt", null, null, "PUB-42", null));
                new Actions().Show(new[] { message });
                viewer = Application.OpenForms.OfType<MessageViewer>().Single();
                Assert.True(Field<ToolStripButton>(viewer, "btnToolstripPublicReceipt").Enabled);
                viewer.Close();
                store.Stop();
            });
        }
    }

    /// <summary>
    /// A store on a temporary folder, started as the program does, with a gateway network as the
    /// current one; the UI parts run on an STA thread.
    /// </summary>
    public abstract class UiStoreTest : IDisposable
    {
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "klient-ui-tests-" + Guid.NewGuid().ToString("N"));
        private string InsertDirectory => Path.Combine(_directory, "insert");

        protected UiStoreTest()
        {
            Directory.CreateDirectory(InsertDirectory);
            ConfigurationHandler.ConfigurationFile = Path.Combine(_directory, "Configuration.xml");
            ConfigurationHandlerClient.SaveConfigurationSection(new RaspMessageStoreConfiguration
            {
                RootDirectory = new DirectoryInfo(Path.Combine(_directory, "store")),
                TimedFileListenerConfigurations = { new TimedFileListenerConfiguration(new DirectoryInfo(InsertDirectory)) },
            });
            new SetupDefaultConfiguration(null).SetupAllSections();
            TestSupport.UseGatewayNetwork("http://public.test/");
        }

        public void Dispose()
        {
            TestSupport.SetWhoami(null);
            try { Directory.Delete(_directory, true); } catch (IOException) { }
        }

        protected MessageStore StartStore()
        {
            // The nag dialog is shown through Invoke on this form, which needs its handle.
            var parent = new Form();
            _ = parent.Handle;
            var store = new MessageStore((sender, e) => throw e, parent);
            new TreeView().Nodes.AddRange(store.GetRootTreeNodes());
            store.Start();
            return store;
        }

        /// <summary>Drops a sample into the insert folder and returns it from "Ikke afsendte".</summary>
        protected UIMessage Insert(MessageStore store, string sample, [CallerFilePath] string sourceFile = "")
        {
            File.Copy(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(sourceFile)), "samples", sample), Path.Combine(InsertDirectory, sample));
            var notSent = store.GetRootTreeNodes().Select(node => (UIFolder)node.Tag).SelectMany(f => f.GetCurrentChildFolders()).Single(f => f.Name == UIFolder.NOTSEND);
            Assert.True(PumpUntil(() => !File.Exists(Path.Combine(InsertDirectory, sample)) && notSent.GetCurrentMessages().Any()));
            return notSent.GetCurrentMessages().Last();
        }

        protected static void RunOnSta(Action test)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { test(); }
                catch (Exception e) { error = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(90)), "the UI test did not end");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        protected static bool PumpUntil(Func<bool> condition, int seconds = 20)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        protected static T Field<T>(object owner, string name) where T : class =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }
}
