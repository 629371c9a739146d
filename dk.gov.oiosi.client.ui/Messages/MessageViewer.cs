/*
 * Shows one message in a window: Populate stores the message, sets the toolbar buttons from the
 * message's Allow flags, fills the title, status bar, status tab and rendered document, subscribes
 * to the message's change event and builds the public receipt URL. Change events go through
 * Message_UIMessageChanged to SetLabelStatusInformationValues, which uses Invoke to get onto the
 * UI thread. _messageViewerClosing is set before every close path so late change events are
 * ignored, and FormClosing removes the subscription. Populate must run before any toolbar handler,
 * since they all use _message. In print mode the Shown handler prints the document and closes the
 * form.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Resources;
using System.Xml.Xsl;
using dk.gov.oiosi.client.ui.Errors;
using dk.gov.oiosi.communication.configuration;
using dk.gov.oiosi.configuration;
using dk.gov.oiosi.exception;
using dk.gov.oiosi.client.ui.UIMessageStore;
using dk.zenlalin.common;
using System.Drawing.Printing;
using System.Drawing;

namespace dk.gov.oiosi.client.ui.Messages
{
	public partial class MessageViewer : Form
	{
		/// <summary>
		/// Set only by EnablePrintMode and read in MessageViewer_Shown.
		/// </summary>
		private bool _printing = false;

		
		/// <summary>
		/// Stays null until Populate, and FormClosing uses that to skip unsubscribing.
		/// </summary>
		private dk.gov.oiosi.client.ui.UIMessageStore.UIMessage _message = null;

		/// <summary>
		/// Kept so the same delegate instance can be removed in MessageViewer_FormClosing.
		/// </summary>
		private UIMessageStore.UIMessageChangedEventHandler _messageChangedEventHandler;

		/// <summary>
		/// Once true, change notifications and status-bar updates return early.
		/// </summary>
		private bool _messageViewerClosing = false;
		private string _publicUrl; //Only used privately to open web-page.

		public MessageViewer()
		{
			InitializeComponent();
		}

		public void Populate(dk.gov.oiosi.client.ui.UIMessageStore.UIMessage message)
		{
			if (message == null)
			{
				// Thrown before any field is set, so a rejected call leaves the viewer unchanged.
				throw new NullArgumentException("The argument 'message' is null", "E-REF01341");
			}

			_message = message;

			messageStatusInformation1.SetMessage(_message);

			btnToolstripDelete.Enabled = _message.AllowDelete;
			btnToolstripSend.Enabled = _message.AllowSend;
			btnToolstripPrint.Enabled = _message.AllowPrint;

			SetPOCTitle();
			informationBar1.SetValues(this._message);
			this.SetLabelStatusInformationValues();
			browser.ShowMessage(_message);

			_messageChangedEventHandler = new UIMessageStore.UIMessageChangedEventHandler(Message_UIMessageChanged);
			message.UIMessageChanged += this._messageChangedEventHandler;

			// Built from the message's public id and the gateway's public base URL, and the
			// receipt button is enabled only when the result is not blank.
			_publicUrl = Formatters.FormatSentMessagePublicUrl(_message.Message.Metadata.GetPublicId(), GatewayClient.Whoami.PublicBaseURL);
			btnToolstripPublicReceipt.Enabled = !String.IsNullOrWhiteSpace(_publicUrl);
		}

		private void BtnToolstripPublicReceipt_Click(object sender, EventArgs e)
		{
            if (String.IsNullOrWhiteSpace(_publicUrl))
            {
                return;
            }

            // The copy is tried first and its failure ignored, so the error text below can point
            // the user to the clipboard.
            try
            {
                Clipboard.SetText(_publicUrl);
            }
            catch {}

            try
            {
                System.Diagnostics.Process.Start(_publicUrl);
            }
            catch
            {
                MessageBox.Show("Det var ikke muligt at åbne en browser for at vise en kvitterings-side. Men en URL til kvitteringssiden findes i din udklipsholder.", "Fejl", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Must be called before the form is shown, because the Shown handler reads _printing only
        /// once.
        /// </summary>
        public void EnablePrintMode()
		{
			_printing = true;
			this.Visible = false;
			this.Enabled = false;
			this.WindowState = FormWindowState.Minimized;
			this.ShowInTaskbar = false;
			this.ShowIcon = false;
		}
		
		private void SetPOCTitle()
		{
			// For example, DocumentTypeName "Invoice", DocumentId "42" and Destination "B" give
			// "Invoice, 42 (til: B) - RalraRel Klient " followed by the version.
			this.Text = _message.DocumentTypeName + ", " + _message.DocumentId + " (til: " + _message.Destination + ") - RalraRel Klient " + VersionHelper.MarketingVersion;
		}

		/// <summary>
		/// Encapsulating StatusLabel.Text = ....
		/// because it does not support access by another thread
		/// </summary>
		private void SetLabelStatusInformationValues()
		{
			if (ClientApplication.IsClosing())
			{
				return;
			}

			if (this._messageViewerClosing)
			{
				return;
			}

			// Invoke runs this method again on the UI thread, where InvokeRequired is false, so
			// both closing checks are repeated before the update.
			if (this.InvokeRequired)
			{
				this.Invoke(new UpdateCallBack(SetLabelStatusInformationValues));
			}
			else
			{
				this.informationBar1.SetValues(this._message);
			}
		}

		private void OnCloseClick(object sender, System.EventArgs e)
		{
			this._messageViewerClosing = true;
			// Ensure that we stop displaying progress
			messageStatusInformation1.SetClosing();
			this.Close();
		}

		private void OnSendClick(object sender, System.EventArgs e)
		{
			try
			{
				this._messageViewerClosing = true;
				// Ensure to stop update the document status view
				// the message store might be destroyed at the time
				messageStatusInformation1.SetClosing();
				// If Send throws, Close is skipped and the error window is shown over the open
				// viewer.
				this._message.Send();
				this.Close();
			}
			catch (System.Exception ex)
			{
				ErrorWindow.ShowBlockingErrorWindow(ex);
			}
		}
		
		private void OnDeleteClick(object sender, System.EventArgs e)
		{
			try
			{
				this._messageViewerClosing = true;
				// Ensure to stop update the document status view
				// the message store might be destroyed at the time
				messageStatusInformation1.SetClosing();
				_message.Delete();
				this.Close();
			}
			catch (System.Exception ex)
			{
				ErrorWindow.ShowBlockingErrorWindow(ex);
			}
		}

		private void OnPrintClick(object sender, System.EventArgs e)
		{
			// Guess what tag is visible to the user
			switch (tabControl1.SelectedIndex)
			{
				// The Dokument tab is printed through the browser's own print dialog.
				case 0: // Document
					browser.Print();
					break;
				case 1: // Status
					// A separate control bound to the same message is printed, not the one on
					// screen.
					MessageStatusInformation messageInformationToPrint = new MessageStatusInformation();
					messageInformationToPrint.SetMessage(_message);
					Print(messageInformationToPrint);
					// Printed: it no longer follows the message, so the next print can release it.
					messageInformationToPrint.SetClosing();
					break;
				default:
					// The designer adds only two tab pages, so any other index throws.
					throw new System.NotImplementedException("E-REF01342: The tag page index '" + tabControl1.SelectedIndex + "' can not be printed - not implemented.");
			}
		}

		/// <summary>
		/// The snapshot of the current print job, shared by Print, CreatePrintArea and
		/// Printdoc1_PrintPage.
		/// </summary>
		System.Drawing.Bitmap memoryImage;
		UserControl memoryUserControl;

		public void CreatePrintArea()
		{
			if (memoryUserControl == null)
				return;

			memoryImage = new System.Drawing.Bitmap(memoryUserControl.Width, memoryUserControl.Height);
			memoryUserControl.DrawToBitmap(memoryImage, new Rectangle(0, 0, memoryUserControl.Width, memoryUserControl.Height));
		}

		void Printdoc1_PrintPage(object sender, PrintPageEventArgs e)
		{
			if (memoryUserControl == null)
				return;

			Rectangle formRectangle = e.PageBounds;
			// Centred across the page. For example, a page 1100 wide and a control 900 wide give
			// 550 - 450 = 100. The top offset is the control's Location.Y.
			e.Graphics.DrawImage(memoryImage, formRectangle.Width / 2 - memoryUserControl.Width / 2, memoryUserControl.Location.Y);
		}

		public void Print(UserControl userControl)
		{
			// The page and bitmap of an earlier print are released first.
			memoryImage?.Dispose();
			memoryUserControl?.Dispose();
			// The control is wrapped in MessageViewerPrint at a fixed 900 x 700 before the bitmap
			// is taken.
			memoryUserControl = new MessageViewerPrint(userControl) { Width = 900, Height = 700 };
			CreatePrintArea();
			try
			{
				using PrintDocument printdoc1 = new PrintDocument();
				printdoc1.DefaultPageSettings.Landscape = true;
				printdoc1.PrintPage += new PrintPageEventHandler(Printdoc1_PrintPage);
				// HasMorePages is never set, so the job prints one page.
				printdoc1.Print();
			}
			catch (Exception ex)
			{
				ErrorWindow.ShowBlockingErrorWindow(ex);
			}
		}

		private void MessageViewer_Shown(object sender, EventArgs e)
		{
			if (this._printing)
			{
				this._messageViewerClosing = true;
				// Ensure to stop update the document status view
				// the message store might be destroyed at the time
				messageStatusInformation1.SetClosing();
				this.browser.Print();
				this.Close();
			}
		}

		private void Message_UIMessageChanged(UIMessageStore.UIMessage message)
		{
			if (this._messageViewerClosing)
			{
				//Runtime error if also closing the message view.
				return;
			}
			this.SetLabelStatusInformationValues();
		}

		private void MessageViewer_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Populate was never called, so there is nothing to unsubscribe.
			if (this._message == null)
			{
				return;
			}
			// Removes the handler so the message no longer calls into this closed form.
			this._message.UIMessageChanged -= this._messageChangedEventHandler;
			this._messageChangedEventHandler = null;
		}
	}
}
