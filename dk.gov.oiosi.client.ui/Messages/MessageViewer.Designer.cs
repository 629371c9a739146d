using System.Drawing;
using System.Windows.Forms;

namespace dk.gov.oiosi.client.ui.Messages
{
	partial class MessageViewer
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageViewer));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.btnToolstripSend = new System.Windows.Forms.ToolStripButton();
			this.btnToolstripDelete = new System.Windows.Forms.ToolStripButton();
			this.btnToolstripPrint = new System.Windows.Forms.ToolStripButton();
			this.btnToolstripPublicReceipt = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btnToolstripClose = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabDocument = new System.Windows.Forms.TabPage();
			this.browser = new XHTMLviewer();
			this.tabStatusInformation = new System.Windows.Forms.TabPage();
			this.messageStatusInformation1 = new dk.gov.oiosi.client.ui.Messages.MessageStatusInformation();
			this.panel1 = new System.Windows.Forms.Panel();
			this.informationBar1 = new dk.gov.oiosi.client.ui.Messages.StatusBar();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.panel6 = new System.Windows.Forms.Panel();
			this.toolStrip1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabDocument.SuspendLayout();
			this.tabStatusInformation.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnToolstripSend,
            this.btnToolstripDelete,
            this.btnToolstripPrint,
            this.btnToolstripPublicReceipt,
            this.toolStripSeparator1,
            this.btnToolstripClose,
            this.toolStripSeparator2});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(1008, 25);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// btnToolstripSend
			// 
			this.btnToolstripSend.Image = global::dk.gov.oiosi.client.ui.icons.icon_afsend;
			this.btnToolstripSend.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnToolstripSend.Name = "btnToolstripSend";
			this.btnToolstripSend.Size = new System.Drawing.Size(122, 22);
			this.btnToolstripSend.Text = "Afsend dokument";
			this.btnToolstripSend.Click += new System.EventHandler(this.OnSendClick);
			// 
			// btnToolstripDelete
			// 
			this.btnToolstripDelete.Image = global::dk.gov.oiosi.client.ui.icons.icon_slet;
			this.btnToolstripDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnToolstripDelete.Name = "btnToolstripDelete";
			this.btnToolstripDelete.Size = new System.Drawing.Size(46, 22);
			this.btnToolstripDelete.Text = "Slet";
			this.btnToolstripDelete.Click += new System.EventHandler(this.OnDeleteClick);
			// 
			// btnToolstripPrint
			// 
			this.btnToolstripPrint.Image = global::dk.gov.oiosi.client.ui.icons.icon_udskriv;
			this.btnToolstripPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnToolstripPrint.Name = "btnToolstripPrint";
			this.btnToolstripPrint.Size = new System.Drawing.Size(66, 22);
			this.btnToolstripPrint.Text = "Udskriv";
			this.btnToolstripPrint.Click += new System.EventHandler(this.OnPrintClick);
			// 
			// btnToolstripPublicReceipt
			// 
			this.btnToolstripPublicReceipt.Text = "Vis kvittering";
			this.btnToolstripPublicReceipt.ToolTipText = "Vis kvittering for afsendelse, hvis dokumentet er afsendt og der findes en kvitter" +
    "ing.";
			this.btnToolstripPublicReceipt.Click += new System.EventHandler(this.BtnToolstripPublicReceipt_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// btnToolstripClose
			// 
			this.btnToolstripClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.btnToolstripClose.Image = ((System.Drawing.Image)(resources.GetObject("btnToolstripClose.Image")));
			this.btnToolstripClose.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnToolstripClose.Name = "btnToolstripClose";
			this.btnToolstripClose.Size = new System.Drawing.Size(69, 22);
			this.btnToolstripClose.Text = "Luk vindue";
			this.btnToolstripClose.Click += new System.EventHandler(this.OnCloseClick);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabDocument);
			this.tabControl1.Controls.Add(this.tabStatusInformation);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(5, 5);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(998, 558);
			this.tabControl1.TabIndex = 1;
			// 
			// tabDocument
			// 
			this.tabDocument.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.tabDocument.Controls.Add(this.browser);
			this.tabDocument.Location = new System.Drawing.Point(4, 22);
			this.tabDocument.Name = "tabDocument";
			this.tabDocument.Padding = new System.Windows.Forms.Padding(3);
			this.tabDocument.Size = new System.Drawing.Size(990, 532);
			this.tabDocument.TabIndex = 0;
			this.tabDocument.Text = "Dokument";
			this.tabDocument.UseVisualStyleBackColor = true;
			// 
			// browser
			// 
			this.browser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.browser.Location = new System.Drawing.Point(3, 3);
			this.browser.Name = "browser";
			this.browser.Size = new System.Drawing.Size(984, 526);
			this.browser.TabIndex = 0;
			// 
			// tabStatusInformation
			// 
			this.tabStatusInformation.BackColor = System.Drawing.SystemColors.Window;
			this.tabStatusInformation.Controls.Add(this.messageStatusInformation1);
			this.tabStatusInformation.Location = new System.Drawing.Point(4, 22);
			this.tabStatusInformation.Name = "tabStatusInformation";
			this.tabStatusInformation.Size = new System.Drawing.Size(614, 420);
			this.tabStatusInformation.TabIndex = 2;
			this.tabStatusInformation.Text = "Statusinformation";
			this.tabStatusInformation.UseVisualStyleBackColor = true;
			// 
			// messageStatusInformation1
			// 
			this.messageStatusInformation1.BackColor = System.Drawing.SystemColors.Window;
			this.messageStatusInformation1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.messageStatusInformation1.Location = new System.Drawing.Point(0, 0);
			this.messageStatusInformation1.Name = "messageStatusInformation1";
			this.messageStatusInformation1.Padding = new System.Windows.Forms.Padding(11);
			this.messageStatusInformation1.Size = new System.Drawing.Size(614, 420);
			this.messageStatusInformation1.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Info;
			this.panel1.Controls.Add(this.informationBar1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 25);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(1008, 19);
			this.panel1.TabIndex = 2;
			// 
			// informationBar1
			// 
			this.informationBar1.BackColor = System.Drawing.SystemColors.Info;
			this.informationBar1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.informationBar1.Location = new System.Drawing.Point(0, 0);
			this.informationBar1.Name = "informationBar1";
			this.informationBar1.Size = new System.Drawing.Size(1008, 19);
			this.informationBar1.TabIndex = 0;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.tabControl1);
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Controls.Add(this.panel5);
			this.panel2.Controls.Add(this.panel4);
			this.panel2.Controls.Add(this.panel6);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 44);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(1008, 568);
			this.panel2.TabIndex = 3;
			// 
			// panel3
			// 
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(5, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(998, 5);
			this.panel3.TabIndex = 2;
			// 
			// panel5
			// 
			this.panel5.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel5.Location = new System.Drawing.Point(0, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(5, 563);
			this.panel5.TabIndex = 4;
			// 
			// panel4
			// 
			this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel4.Location = new System.Drawing.Point(0, 563);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(1003, 5);
			this.panel4.TabIndex = 3;
			// 
			// panel6
			// 
			this.panel6.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel6.Location = new System.Drawing.Point(1003, 0);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(5, 568);
			this.panel6.TabIndex = 5;
			// 
			// MessageViewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this.ClientSize = new System.Drawing.Size(1008, 612);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.toolStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MessageViewer";
			this.Text = "RalraRel Klient " + dk.zenlalin.common.VersionHelper.MarketingVersion;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MessageViewer_FormClosing);
			this.Shown += new System.EventHandler(this.MessageViewer_Shown);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.tabDocument.ResumeLayout(false);
			this.tabStatusInformation.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private delegate void UpdateCallBack();

		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabDocument;	
		private System.Windows.Forms.TabPage tabStatusInformation;
		private XHTMLviewer browser;
		private System.Windows.Forms.ToolStripButton btnToolstripSend;
		private System.Windows.Forms.ToolStripButton btnToolstripDelete;
		private System.Windows.Forms.ToolStripButton btnToolstripPrint;
		private ToolStripButton btnToolstripPublicReceipt;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton btnToolstripClose;
		private ToolStripSeparator toolStripSeparator2;
		private Panel panel1;
		private Panel panel2;
		private Panel panel4;
		private Panel panel3;
		private Panel panel6;
		private Panel panel5;
		private StatusBar informationBar1;
		private MessageStatusInformation messageStatusInformation1;

	}
}
