/*
 * A fixed error dialog: InitializeComponent sets the text and the OK button, and the constructor
 * only adds the system error icon. OK is both the accept and the cancel button and returns
 * DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace dk.gov.oiosi.client.ui
{
    /// <summary>
    /// Tells the user that none of the configured root certificates is in the certificate store.
    /// The main window closes the program when the box is closed.
    /// </summary>
    public class RootCertificateMessageBox : Form
    {
        private PictureBox pbIcon;
        private Label lblText;
        private Button btnOk;

        public RootCertificateMessageBox()
        {
            InitializeComponent();
            pbIcon.Image = SystemIcons.Error.ToBitmap();
        }

        private void InitializeComponent()
        {
            this.pbIcon = new PictureBox();
            this.lblText = new Label();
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
            // lblText
            // 
            this.lblText.Location = new Point(56, 12);
            this.lblText.Name = "lblText";
            this.lblText.Size = new Size(372, 90);
            this.lblText.TabIndex = 1;
            this.lblText.Text = "Der blev ikke fundet et rodcertifikat i certifikatlageret. Uden rodcertifikatet kan NemHandel Klient ikke kontrollere certifikater og kan derfor ikke afsende dokumenter.\n\n"
                + "Installér rodcertifikatet og start programmet igen. Programmet lukker, når du trykker OK.";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(353, 110);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // RootCertificateMessageBox
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnOk;
            this.ClientSize = new Size(440, 145);
            this.Controls.Add(this.pbIcon);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RootCertificateMessageBox";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Rodcertifikat mangler";
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
