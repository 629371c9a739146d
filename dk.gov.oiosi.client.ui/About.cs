/*
 * Shows a fixed-size modal About dialog. The constructor builds the controls first and then fills
 * them, because the labels are null until InitializeComponent has run.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace dk.gov.oiosi.client.ui
{
    /// <summary>
    /// The About window: the program's title, version, company and description, read from the
    /// assembly's attributes through AssemblyInformation.
    /// </summary>
    public class About : Form
    {
        private Label lblTitle;
        private Label lblVersion;
        private Label lblCompany;
        private Label lblDescription;
        private Button btnOk;

        public About()
        {
            InitializeComponent();
            // Reads the executing assembly, the one that holds this form, so every text follows
            // that assembly's attributes.
            var assemblyInformation = new AssemblyInformation(Assembly.GetExecutingAssembly());
            this.Text = "Om " + assemblyInformation.Title;
            lblTitle.Text = assemblyInformation.Title;
            lblVersion.Text = "Version " + assemblyInformation.Version;
            lblCompany.Text = assemblyInformation.Company;
            lblDescription.Text = assemblyInformation.Description;
        }

        /// <summary>
        /// OK is both the accept and the cancel button, so Enter and Esc both close the dialog with
        /// DialogResult.OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lblVersion = new Label();
            this.lblCompany = new Label();
            this.lblDescription = new Label();
            this.btnOk = new Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new Point(12, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(356, 24);
            this.lblTitle.TabIndex = 0;
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new Point(12, 44);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size(356, 18);
            this.lblVersion.TabIndex = 1;
            // 
            // lblCompany
            // 
            this.lblCompany.Location = new Point(12, 64);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new Size(356, 18);
            this.lblCompany.TabIndex = 2;
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new Point(12, 90);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(356, 36);
            this.lblDescription.TabIndex = 3;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(293, 132);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // About
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnOk;
            this.ClientSize = new Size(380, 167);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblCompany);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
