/*
 * Builds a fixed dialog that warns about the send certificate. The constructor lays out the
 * controls, fills the four labels with the caller's texts, picks a system icon for the
 * MessageBoxIcon value and attaches the faqUrl setting to the read-more link. Clicking the link
 * hands that URL to Process.Start. Any exception there is shown in a blocking error window instead
 * of leaving the click handler.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using dk.gov.oiosi.client.ui.Errors;

namespace dk.gov.oiosi.client.ui
{
    /// <summary>
    /// Tells the user that the send certificate (function signature) has expired or soon expires:
    /// the lead text, the certificate's name, the period text and what to do, with a link to read
    /// more (the faqUrl setting).
    /// </summary>
    public class CertificateMessageBox : Form
    {
        private PictureBox pbIcon;
        private Label lblInto;
        private Label lblCertificate;
        private Label lblPeriod;
        private Label lblExplanation;
        private LinkLabel linkReadMore;
        private Button btnOk;

        public CertificateMessageBox(string into, string certificate, string period, string explanation, string caption, MessageBoxIcon icon)
        {
            InitializeComponent();
            this.Text = caption;
            lblInto.Text = into;
            lblCertificate.Text = certificate;
            lblPeriod.Text = period;
            lblExplanation.Text = explanation;
            // PictureBox takes an Image, so the chosen Icon is converted to a bitmap.
            pbIcon.Image = GetSystemIcon(icon).ToBitmap();
            // Adds one link that spans the whole text, from index 0 over its full length. Its
            // LinkData is the faqUrl app setting as it reads when the box is built.
            linkReadMore.Links.Add(0, linkReadMore.Text.Length, ConfigurationManager.AppSettings["faqUrl"]);
        }

        /// <summary>
        /// Hand and Stop have the value of Error, Exclamation that of Warning, Asterisk that of
        /// Information; None shows the information icon.
        /// </summary>
        private static Icon GetSystemIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    return SystemIcons.Error;
                case MessageBoxIcon.Warning:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                default:
                    return SystemIcons.Information;
            }
        }

        private void LinkReadMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start((string)e.Link.LinkData);
            }
            catch (Exception err)
            {
                // A failure to open the link only shows the error window, and the message box
                // stays open.
                ErrorWindow.ShowBlockingErrorWindow(err);
            }
        }

        /// <summary>
        /// Enter presses OK, which closes with DialogResult.OK. No cancel button is set.
        /// </summary>
        private void InitializeComponent()
        {
            this.pbIcon = new PictureBox();
            this.lblInto = new Label();
            this.lblCertificate = new Label();
            this.lblPeriod = new Label();
            this.lblExplanation = new Label();
            this.linkReadMore = new LinkLabel();
            this.btnOk = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // pbIcon
            // 
            this.pbIcon.Location = new Point(12, 12);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new Size(32, 32);
            this.pbIcon.TabIndex = 0;
            this.pbIcon.TabStop = false;
            // 
            // lblInto
            // 
            this.lblInto.Location = new Point(56, 12);
            this.lblInto.Name = "lblInto";
            this.lblInto.Size = new Size(392, 18);
            this.lblInto.TabIndex = 1;
            // 
            // lblCertificate
            // 
            this.lblCertificate.Font = new Font(this.Font, FontStyle.Bold);
            this.lblCertificate.Location = new Point(56, 32);
            this.lblCertificate.Name = "lblCertificate";
            this.lblCertificate.Size = new Size(392, 18);
            this.lblCertificate.TabIndex = 2;
            // 
            // lblPeriod
            // 
            this.lblPeriod.Location = new Point(56, 52);
            this.lblPeriod.Name = "lblPeriod";
            this.lblPeriod.Size = new Size(392, 18);
            this.lblPeriod.TabIndex = 3;
            // 
            // lblExplanation
            // 
            this.lblExplanation.Location = new Point(56, 80);
            this.lblExplanation.Name = "lblExplanation";
            this.lblExplanation.Size = new Size(392, 56);
            this.lblExplanation.TabIndex = 4;
            // 
            // linkReadMore
            // 
            this.linkReadMore.AutoSize = true;
            this.linkReadMore.Location = new Point(56, 140);
            this.linkReadMore.Name = "linkReadMore";
            this.linkReadMore.Size = new Size(160, 13);
            this.linkReadMore.TabIndex = 5;
            this.linkReadMore.TabStop = true;
            this.linkReadMore.Text = "Læs mere om funktionssignaturer";
            this.linkReadMore.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LinkReadMore_LinkClicked);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(373, 165);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // CertificateMessageBox
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(460, 200);
            this.Controls.Add(this.pbIcon);
            this.Controls.Add(this.lblInto);
            this.Controls.Add(this.lblCertificate);
            this.Controls.Add(this.lblPeriod);
            this.Controls.Add(this.lblExplanation);
            this.Controls.Add(this.linkReadMore);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CertificateMessageBox";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
