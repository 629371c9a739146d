/*
 * A fixed dialog naming the released and the running version. The constructor puts both versions
 * into the text after InitializeComponent has built the controls. OK is the accept and the cancel
 * button, so Enter and Escape also reach BtnOk_Click.
 */
using System.Drawing;
using System.Windows.Forms;

namespace dk.gov.oiosi.client.ui.Update
{
    /// <summary>
    /// Tells the user that a newer version of the client has been released. Shown without being
    /// modal, so OK closes it.
    /// </summary>
    public class NewVersionForm : Form
    {
        private Label lblHeader;
        private Label lblText;
        private Button btnOk;

        public NewVersionForm(string releasedVersion, string currentVersion)
        {
            InitializeComponent();
            lblText.Text = "Version " + releasedVersion + " af NemHandel Klient er udgivet. Du bruger version " + currentVersion + ".\n\n"
                + "Hent og installér den nye version.";
        }

        /// <summary>
        /// The button has no DialogResult, so this Close is what ends the form.
        /// </summary>
        private void BtnOk_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.lblHeader = new Label();
            this.lblText = new Label();
            this.btnOk = new Button();
            this.SuspendLayout();
            // 
            // lblHeader
            // 
            this.lblHeader.Font = new Font("Tahoma", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Location = new Point(12, 12);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new Size(356, 20);
            this.lblHeader.TabIndex = 0;
            this.lblHeader.Text = "Der er en ny version af NemHandel Klient";
            // 
            // lblText
            // 
            this.lblText.Location = new Point(12, 40);
            this.lblText.Name = "lblText";
            this.lblText.Size = new Size(356, 60);
            this.lblText.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.Location = new Point(293, 106);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.BtnOk_Click);
            // 
            // NewVersionForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnOk;
            this.ClientSize = new Size(380, 141);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewVersionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Ny version";
            this.ResumeLayout(false);
        }
    }
}
