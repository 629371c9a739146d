/*
 * Drives the client's main window end to end on a throwaway store. Each test writes a
 * configuration into a fresh temporary folder and starts MainForm on an STA thread through
 * RunMainForm. It then copies sample documents into the insert folder the store listens on and
 * pumps the message loop until the tree, list and status bar reflect them. RunMainForm waits for
 * the start to finish before the check runs, and afterwards stops the store instead of closing the
 * window. The certificate test adds certificates to the current user's store, and BoxAtStart
 * restarts the window once per send certificate, recording the dialog the start shows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using dk.gov.oiosi.client.configuration;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileListener;
using dk.gov.oiosi.client.ui;
using dk.gov.oiosi.client.ui.Folders;
using dk.gov.oiosi.client.ui.Messages;
using dk.gov.oiosi.client.ui.UIMessageStore;
using dk.gov.oiosi.configuration;
using dk.gov.oiosi.extension.wcf.EmailTransport;
using dk.gov.oiosi.security;
using dk.gov.oiosi.security.lookup;
using dk.zenlalin.common;
using Flurl.Http.Testing;
using Xunit;
using static tests.TestSupport;

namespace tests
{
    /// <summary>
    /// The main window started as the program starts it, on a store in a temporary folder;
    /// the gateway's whoami is set in advance and HttpTest answers the other calls.
    /// </summary>
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name keeps each test instance's store, insert folder and
        /// configuration file apart, so tests never see each other's documents.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "mainwindow-" + Guid.NewGuid().ToString("N"));
        private readonly string _insert;

        public MainWindowTests()
        {
            // CreateDirectory returns the created folder; its full path is both what the listener
            // watches and where the tests copy samples.
            _insert = Directory.CreateDirectory(Path.Combine(_root, "insert")).FullName;
            // The configuration file is pointed into the temporary folder before anything is
            // saved, so this section and those saved later, as in BoxAtStart, land in that file.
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
            // Resets whoami to null, undoing both the gateway network set in the constructor and
            // the certificate network set by the certificate test.
            TestSupport.SetWhoami(null);
            // An IOException during deletion is swallowed, leaving the folder behind rather than
            // failing the test; any other exception still propagates.
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        [Fact]
        public void StartJoinsTheTreeListAndCountToTheStoreAndSelectsTheNotSentFolder()
        {
            RunMainForm(form =>
            {
                var tree = Field<MessageFolderTreeView>(form, "messageFolderTreeView");
                // The top level holds the outgoing group and the deleted folder with its count;
                // the selected not-sent folder sits below the outgoing group.
                Assert.Equal(new[] { "Udgående dokumenter", "Slettede dokumenter (0)" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal("Ikke afsendte (0)", tree.SelectedNode.Text);

                // Copying into the insert folder is how a document enters the store; the listener
                // picks it up asynchronously, hence the pumping wait.
                File.Copy(Sample("Invoice1.xml"), Path.Combine(_insert, "Invoice1.xml"));
                var list = Field<MessagesListView>(form, "messagesListView");
                Assert.True(PumpUntil(() => list.Items.Count == 1));
                // Both the folder label and the status bar count follow the insert, going from 0
                // to 1.
                Assert.Equal("Ikke afsendte (1)", tree.SelectedNode.Text);
                Assert.Equal("1", Field<ToolStripStatusLabel>(form, "tsslDocumentsCount").Text);
                Assert.Equal(new[] { "Oprettet", "DokumentId", "Modtager", "Modtagernummer", "Type" }, list.Columns.Cast<ColumnHeader>().Select(c => c.Text));

                // A value that is null shows as an empty cell.
                ((UIMessage)list.Items[0].Tag).Message.Metadata.Destination = null;
                // The test changes the metadata directly, so the wait relies on the list
                // refreshing the row itself; the sub-item is looked up by its name, not its
                // position.
                Assert.True(PumpUntil(() => list.Items[0].SubItems["Destination"].Text == ""));
            });
        }

        [Fact]
        public void ASelectionEnablesTheActions()
        {
            RunMainForm(form =>
            {
                File.Copy(Sample("Invoice1.xml"), Path.Combine(_insert, "Invoice1.xml"));
                var list = Field<MessagesListView>(form, "messagesListView");
                Assert.True(PumpUntil(() => list.Items.Count == 1));
                var actions = Field<MessageToolStrip>(form, "messageToolStrip").Items.Cast<ToolStripItem>().ToList();
                // With no selection, every toolbar action is disabled.
                Assert.DoesNotContain(actions, item => item.Enabled);

                list.Items[0].Selected = true;
                // Selecting the row enables every action, and the next assertion fixes their
                // order.
                Assert.True(PumpUntil(() => actions.All(item => item.Enabled)));
                Assert.Equal(new[] { "Afsend", "Vis", "Slet", "Udskriv" }, actions.Select(item => item.Text));
            });
        }

        /// <summary>
        /// The certificate check that the start runs on the certificate network, with a root
        /// certificate in the store: a configured send certificate that has expired or expires within
        /// 14 days is shown in a box (caption, period text, icon); a valid one or one that is not in
        /// the store lets the start go on with no window.
        /// </summary>
        [Fact]
        public void StartOnTheCertificateNetworkShowsAnExpiredOrExpiringSendCertificate()
        {
            var root = new X509Certificate2(DataFile("configuration", "valid.cer"));
            var expired = new X509Certificate2(DataFile("configuration", "expired.cer"));
            var expiringFile = Path.Combine(_root, "expiring.cer");
            // The expiring certificate is generated with a lifetime of 7 days, so it always falls
            // inside the 14-day warning window whenever the test runs.
            using (var openssl = Process.Start(new ProcessStartInfo("openssl", $"req -x509 -newkey rsa:2048 -nodes -keyout {expiringFile}.key -days 7 -subj /CN=Udloeber -outform DER -out {expiringFile}")
                { UseShellExecute = false }))
                openssl.WaitForExit();
            var expiring = new X509Certificate2(expiringFile);
            // All three certificates go into the current user's personal store; the finally block
            // removes them even when an assertion fails.
            var certificates = new X509Certificate2Collection(new[] { root, expired, expiring });
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.AddRange(certificates);
            ConfigurationHandler.SaveConfigurationSection(new RootCertificateCollectionConfig { RootCertificateCollection =
                { new RootCertificateLocation { StoreLocation = StoreLocation.CurrentUser, StoreName = StoreName.My, SerialNumber = root.SerialNumber } } });
            // Whoami's default network key "rasp" names a RASP_LOCAL network, which puts the start
            // on the certificate network where the check runs.
            TestSupport.SetWhoami(new GatewayClient.WhoamiResult(true, 200, new GatewayClient.WhoamiResultNetworks("rasp",
                new[] { new Network("rasp", "Certifikat", NetworkType.RASP_LOCAL, "http://rasp.test/") }), null));
            try
            {
                // The date is formatted dd-MM-yyyy HH:mm:ss; an expired certificate gives the
                // problem caption with the error icon, an expiring one the information caption
                // with the warning icon.
                Assert.Equal(("Certifikat problemer", "er udløbet den " + expired.NotAfter.ToString("dd-MM-yyyy HH:mm:ss") + "."), BoxAtStart(expired.SerialNumber, SystemIcons.Error));
                Assert.Equal(("Certifikat information", "udløber den " + expiring.NotAfter.ToString("dd-MM-yyyy HH:mm:ss") + "."), BoxAtStart(expiring.SerialNumber, SystemIcons.Warning));
                // The root, still valid, and a serial number that is not in the store both let the
                // start go on without a box.
                Assert.Null(BoxAtStart(root.SerialNumber, null));
                Assert.Null(BoxAtStart("0BADC0DE", null));
            }
            finally
            {
                store.RemoveRange(certificates);
                store.Close();
            }
        }

        /// <summary>
        /// Starts the main window with the given send certificate configured; returns the caption and
        /// period text of the certificate box that the start shows (closed here), or null when the
        /// start ends without a window.
        /// </summary>
        private static (string, string)? BoxAtStart(string serialNumber, Icon icon)
        {
            // Each call overwrites this section before a fresh window starts, so the four starts
            // in the test differ only in the serial number.
            ConfigurationHandler.SaveConfigurationSection(new EmailTransportUserConfig
                { SendCertificate = new CertificateStoreIdentification(StoreLocation.CurrentUser, StoreName.My, serialNumber) });
            (string, string)? shown = null;
            Bitmap image = null;
            var dialogs = new List<string>();
            RunMainForm(form =>
            {
                // The dialogs list holds every dialog the timer closed: exactly one certificate
                // box is expected when an icon is passed, and none otherwise.
                Assert.Equal(icon == null ? new string[0] : new[] { nameof(CertificateMessageBox) }, dialogs);
                // The icons are compared pixel by pixel, with index i mapped to column i % Width
                // and row i / Width; for example, with width 32, i = 40 is pixel (8, 1).
                var expected = icon?.ToBitmap();
                if (icon != null)
                    Assert.All(Enumerable.Range(0, image.Width * image.Height), i => Assert.Equal(expected.GetPixel(i % image.Width, i / image.Width), image.GetPixel(i % image.Width, i / image.Width)));
            }, () =>
            {
                // Dialogs of the start are shown while its progress dialog runs: a timer of that loop closes them.
                var closer = new Timer { Interval = 100 };
                // The timer is created in beforeStart, before MainForm exists, so it is already
                // ticking when the start opens its dialogs.
                closer.Tick += (sender, e) =>
                {
                    // Any visible form other than the main window and the progress dialog counts
                    // as a dialog of the start.
                    var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !(f is MainForm || f is WaitForm));
                    if (dialog == null) return;
                    dialogs.Add(dialog.GetType().Name);
                    if (dialog is CertificateMessageBox)
                    {
                        // The caption, period label and icon are read before Close, while the
                        // dialog's controls still hold them.
                        shown = (dialog.Text, Field<Label>(dialog, "lblPeriod").Text);
                        image = (Bitmap)Field<PictureBox>(dialog, "pbIcon").Image;
                    }
                    dialog.Close();
                };
                closer.Start();
            });
            // Stays null unless a CertificateMessageBox was seen.
            return shown;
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
                // Column 2 holds the receiver's name.
                string[] Receivers() => list.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToArray();
                var sorted = Receivers().OrderBy(r => r, StringComparer.CurrentCulture).ToArray();
                // The two samples must differ in receiver; otherwise ascending and descending
                // order could not be told apart.
                Assert.NotEqual(sorted[0], sorted[1]);

                // OnColumnClick is invoked by reflection instead of a header click, so sorting
                // runs without depending on a drawn header or sort arrow.
                var onColumnClick = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                onColumnClick.Invoke(list, new object[] { new ColumnClickEventArgs(2) });
                Assert.Equal(sorted, Receivers());
                // A second click on the same column reverses the order.
                onColumnClick.Invoke(list, new object[] { new ColumnClickEventArgs(2) });
                Assert.Equal(Enumerable.Reverse(sorted), Receivers());
            });
        }

        /// <summary>
        /// Shows the main window on an STA thread (its Shown event runs the start) after
        /// <paramref name="beforeStart"/>, waits for the not sent folder to be selected, runs the check, then stops the store without closing the
        /// window (closing ends the process).
        /// </summary>
        private static void RunMainForm(Action<MainForm> check, Action beforeStart = null)
        {
            RunOnSta(() =>
            {
                MainForm form = null;
                try
                {
                    // HttpTest fakes the Flurl calls made while it is current, so every request
                    // the start sends to the gateway is answered without leaving the process.
                    using (new HttpTest())
                    {
                        beforeStart?.Invoke();
                        form = new MainForm();
                        form.Show();
                        var tree = Field<MessageFolderTreeView>(form, "messageFolderTreeView");
                        // A selected folder and no open WaitForm mark the start as finished; the
                        // check runs only after that.
                        Assert.True(PumpUntil(() => tree.SelectedNode != null && !Application.OpenForms.OfType<WaitForm>().Any()));
                        check(form);
                    }
                }
                finally
                {
                    // Runs even when the check fails, so the store is stopped before the form is
                    // disposed.
                    Field<dk.gov.oiosi.client.ui.UIMessageStore.MessageStore>(form, "_messageStore")?.Stop();
                    form?.Dispose();
                }
            });
        }
    }
}
