using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using dk.gov.oiosi.client.configuration;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileListener;
using dk.gov.oiosi.client.ui;
using dk.gov.oiosi.client.ui.Folders;
using dk.gov.oiosi.client.ui.Messages;
using dk.gov.oiosi.client.ui.UIMessageStore;
using dk.gov.oiosi.configuration;
using dk.zenlalin.common;
using Flurl.Http.Testing;
using Xunit;

namespace tests
{
    /// <summary>
    /// The main window (part 004) started as the program starts it, on a store in a temporary folder;
    /// the gateway's whoami is set in advance and HttpTest answers the other calls.
    /// </summary>
    public class MainWindowTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "mainwindow-" + Guid.NewGuid().ToString("N"));
        private readonly string _insert;

        public MainWindowTests()
        {
            _insert = Directory.CreateDirectory(Path.Combine(_root, "insert")).FullName;
            ConfigurationHandler.ConfigurationFile = Path.Combine(_root, "Configuration.xml");
            ConfigurationHandler.SaveConfigurationSection(new RaspMessageStoreConfiguration
            {
                RootDirectory = new DirectoryInfo(Path.Combine(_root, "store")),
                TimedFileListenerConfigurations = { new TimedFileListenerConfiguration(new DirectoryInfo(_insert)) }
            });
            TestSupport.UseGatewayNetwork();
        }

        public void Dispose()
        {
            TestSupport.SetWhoami(null);
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        [Fact]
        public void StartJoinsTheTreeListAndCountToTheStoreAndSelectsTheNotSentFolder()
        {
            RunMainForm(form =>
            {
                var tree = Field<MessageFolderTreeView>(form, "messageFolderTreeView");
                Assert.Equal(new[] { "Udgående dokumenter", "Slettede dokumenter (0)" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal("Ikke afsendte (0)", tree.SelectedNode.Text);

                File.Copy(Sample("Invoice1.xml"), Path.Combine(_insert, "Invoice1.xml"));
                var list = Field<MessagesListView>(form, "messagesListView");
                Assert.True(PumpUntil(() => list.Items.Count == 1));
                Assert.Equal("Ikke afsendte (1)", tree.SelectedNode.Text);
                Assert.Equal("1", Field<ToolStripStatusLabel>(form, "tsslDocumentsCount").Text);
                Assert.Equal(new[] { "Oprettet", "DokumentId", "Modtager", "Modtagernummer", "Type" }, list.Columns.Cast<ColumnHeader>().Select(c => c.Text));
            });
        }

        [Fact]
        public void ASelectionEnablesTheActionsAndDeleteMovesTheMessageToTheDeletedFolder()
        {
            RunMainForm(form =>
            {
                File.Copy(Sample("Invoice1.xml"), Path.Combine(_insert, "Invoice1.xml"));
                var list = Field<MessagesListView>(form, "messagesListView");
                Assert.True(PumpUntil(() => list.Items.Count == 1));
                var delete = Field<MessageToolStrip>(form, "messageToolStrip").Items.Cast<ToolStripItem>().Single(i => i.Text == "Slet");
                Assert.False(delete.Enabled);

                list.Items[0].Selected = true;
                Assert.True(PumpUntil(() => delete.Enabled));
                delete.PerformClick();

                Assert.True(PumpUntil(() => list.Items.Count == 0));
                var tree = Field<MessageFolderTreeView>(form, "messageFolderTreeView");
                Assert.Equal("Slettede dokumenter (1)", tree.Nodes[1].Text);
                Assert.False(delete.Enabled);
            });
        }

        [Fact]
        public void ClickingAColumnSortsTheListEvenWhereTheSortArrowCannotBeDrawn()
        {
            RunMainForm(form =>
            {
                var list = Field<MessagesListView>(form, "messagesListView");
                File.Copy(Sample("Invoice2.xml"), Path.Combine(_insert, "Invoice2.xml"));
                File.Copy(Sample("Invoice1.xml"), Path.Combine(_insert, "Invoice1.xml"));
                Assert.True(PumpUntil(() => list.Items.Count == 2));
                string[] Receivers() => list.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToArray();
                var sorted = Receivers().OrderBy(r => r, StringComparer.CurrentCulture).ToArray();
                Assert.NotEqual(sorted[0], sorted[1]);

                var onColumnClick = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                onColumnClick.Invoke(list, new object[] { new ColumnClickEventArgs(2) });
                Assert.Equal(sorted, Receivers());
                onColumnClick.Invoke(list, new object[] { new ColumnClickEventArgs(2) });
                Assert.Equal(Enumerable.Reverse(sorted), Receivers());
            });
        }

        /// <summary>
        /// Shows the main window on an STA thread (its Shown event runs the start), waits for the
        /// not sent folder to be selected, runs the check, then stops the store without closing the
        /// window (closing ends the process).
        /// </summary>
        private static void RunMainForm(Action<MainForm> check)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                MainForm form = null;
                try
                {
                    using (new HttpTest())
                    {
                        form = new MainForm();
                        form.Show();
                        var tree = Field<MessageFolderTreeView>(form, "messageFolderTreeView");
                        Assert.True(PumpUntil(() => tree.SelectedNode != null && !Application.OpenForms.OfType<WaitForm>().Any()));
                        check(form);
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    Field<dk.gov.oiosi.client.ui.UIMessageStore.MessageStore>(form, "_messageStore")?.Stop();
                    form?.Dispose();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(90)), "the main window test did not end");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        private static bool PumpUntil(Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(20);
            while (!condition() && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        private static T Field<T>(object owner, string name) where T : class =>
            owner == null ? null : (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        private static string Sample(string name) =>
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "samples", name);
    }
}
