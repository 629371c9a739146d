using System.Windows.Forms;
using dk.gov.oiosi.client.ui.UIMessageStore;

namespace dk.gov.oiosi.client.ui.Messages
{
	/// <summary>
	/// The information bar at the top of the message viewer: one line with the message's status,
	/// document and receiver. SetValues must be called on the UI thread.
	/// </summary>
	public class StatusBar : UserControl
	{
		private Label lblInformation;

		public StatusBar()
		{
			InitializeComponent();
		}

		public void SetValues(UIMessage message)
		{
			// A message not yet sent has no status; the bar then starts with the document.
			string status = string.IsNullOrEmpty(message.MessageStatus) ? "" : "Status: " + message.MessageStatus + "    ";
			lblInformation.Text = status + message.DocumentTypeName + " " + message.DocumentId
				+ "    Til: " + message.Destination + " (" + message.DestinationEndpoint + ")";
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.lblInformation = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblInformation
			// 
			this.lblInformation.AutoEllipsis = true;
			this.lblInformation.BackColor = System.Drawing.Color.Transparent;
			this.lblInformation.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblInformation.Location = new System.Drawing.Point(0, 0);
			this.lblInformation.Name = "lblInformation";
			this.lblInformation.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.lblInformation.Size = new System.Drawing.Size(600, 19);
			this.lblInformation.TabIndex = 0;
			this.lblInformation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// StatusBar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblInformation);
			this.Name = "StatusBar";
			this.Size = new System.Drawing.Size(600, 19);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
