using System.Windows.Forms;

namespace dk.gov.oiosi.client.ui.Messages
{
	/// <summary>
	/// A white page holding the control to print, filling it. MessageViewer sizes this page and
	/// draws it to a bitmap, which is what goes to the printer.
	/// </summary>
	public class MessageViewerPrint : UserControl
	{
		public MessageViewerPrint(UserControl userControl)
		{
			this.SuspendLayout();
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Name = "MessageViewerPrint";
			userControl.Dock = DockStyle.Fill;
			this.Controls.Add(userControl);
			this.ResumeLayout(false);
		}
	}
}
