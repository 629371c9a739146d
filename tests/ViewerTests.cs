/*
 * Opens a stored message with Actions.Show and checks the MessageViewer: its title, its status
 * bar, the HTML file it writes and its receipt button. It checks the message first as unsent and
 * then after a send response with a public id has been set on its metadata. The whole test runs on
 * an STA thread, on the store that UiStoreTest sets up.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using dk.gov.oiosi.client.ui.Messages;
using dk.zenlalin.common;
using Newtonsoft.Json;
using Xunit;
using static tests.TestSupport;

namespace tests
{
    /// <summary>
    /// Showing a message: "Vis" on a message stored through the insert folder.
    /// </summary>
    public class ViewerTests : UiStoreTest
    {
        [Fact]
        public void ShowFillsTheViewerFromTheStoredMessageAndWritesTheDocumentAsHtml()
        {
            RunOnSta(() =>
            {
                var store = StartStore();
                // Insert waits until the insert folder has taken the file and the message appears
                // among the unsent messages.
                var message = Insert(store, "Invoice1.xml");

                new Actions().Show(new[] { message });
                // Single also checks that exactly one viewer is open.
                var viewer = Application.OpenForms.OfType<MessageViewer>().Single();
                Assert.StartsWith("Faktura, A00095678 (til: " + message.Destination + ")", viewer.Text);
                // Field reads the viewer's private controls through reflection.
                Assert.Contains("A00095678", Field<dk.gov.oiosi.client.ui.Messages.StatusBar>(viewer, "informationBar1").Controls[0].Text);
                // The HTML viewer has written exactly one temporary file, and it holds the
                // document number.
                var htmlFile = Field<List<string>>(Field<XHTMLviewer>(viewer, "browser"), "_temporaryFilePaths").Single();
                Assert.Contains("A00095678", File.ReadAllText(htmlFile));
                // Not sent: no public id, so no receipt.
                Assert.False(Field<ToolStripButton>(viewer, "btnToolstripPublicReceipt").Enabled);
                // The viewer is closed first so that Single finds only the new one.
                viewer.Close();

                // The public id "PUB-42" in the stored send response is what enables the receipt
                // button.
                message.Message.Metadata.SendDocumentResponseJson = JsonConvert.SerializeObject(
                    new GatewaySendDocumentResult(200, true, "SENT", "Sendt", null, null, "PUB-42", null));
                new Actions().Show(new[] { message });
                viewer = Application.OpenForms.OfType<MessageViewer>().Single();
                Assert.True(Field<ToolStripButton>(viewer, "btnToolstripPublicReceipt").Enabled);
                viewer.Close();
                // The store is stopped inside the STA thread that started it.
                store.Stop();
            });
        }
    }
}
