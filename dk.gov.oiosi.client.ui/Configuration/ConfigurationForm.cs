/*
 * Lets the user edit the send certificate, the first insert folder and automatic sending on
 * insert. Populate must run before the window is shown: it loads the certificate part and the
 * message store section into the controls, then disables what the registry forces. BtnOk_Click
 * writes the folder and checkbox back into that same section object and saves it, then has the
 * certificate part save its own section. Annuller closes through its DialogResult without saving.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using dk.zenlalin.common;
using dk.gov.oiosi.client.configuration;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileListener;
using dk.gov.oiosi.client.ui.Errors;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.client.ui.Configuration
{
    /// <summary>
    /// The configuration window: the send certificate, the insert folder and whether documents put
    /// there are sent at once. OK saves the settings, Annuller leaves them.
    /// </summary>
    public class ConfigurationForm : Form
    {
        /// <summary>
        /// The message store section is read in Populate and written back in BtnOk_Click. It is
        /// null until Populate has read it.
        /// </summary>
        private RaspMessageStoreConfiguration _raspMessageStoreConfiguration;

        private GroupBox gbCertificate;
        private ConfigurationCertificatesPart configurationCertificatesPart;
        private GroupBox gbInsertDirectory;
        private Label lblInsertDirectory;
        private TextBox txtInsertDirectory;
        private Button btnBrowse;
        private CheckBox chkAutoSendOnInsert;
        private Label lblDisabled;
        private Button btnOk;
        private Button btnCancel;

        public ConfigurationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the window with the current settings. With the registry switch
        /// DisableConfigurationForm set, the settings are shown but cannot be changed.
        /// </summary>
        public void Populate(AsyncMainExceptionThrownHandler asyncMainExceptionThrownHandler)
        {
            try
            {
                configurationCertificatesPart.Populate(asyncMainExceptionThrownHandler);

                _raspMessageStoreConfiguration = ConfigurationHandlerClient.GetConfigurationSection<RaspMessageStoreConfiguration>();
                // The client listens to one insert folder, the first configured.
                if (_raspMessageStoreConfiguration.TimedFileListenerConfigurations.Count > 0)
                    txtInsertDirectory.Text = _raspMessageStoreConfiguration.TimedFileListenerConfigurations[0].ListenDirectory?.FullName;
                chkAutoSendOnInsert.Checked = _raspMessageStoreConfiguration.AutoSendOnInsert;
            }
            catch (MainException mainException)
            {
                asyncMainExceptionThrownHandler(this, mainException);
            }

            // Settings forced through the registry are applied at every start: they are shown, not changed here.
            txtInsertDirectory.Enabled = btnBrowse.Enabled = string.IsNullOrEmpty(RegistryChecker.InsertDirectory());
            chkAutoSendOnInsert.Enabled = !RegistryChecker.ForceAutoSendOnInsert();

            // The lock greys out both group boxes and OK but leaves Annuller enabled, so the
            // window can still be closed.
            if (RegistryChecker.DisableConfigurationForm())
            {
                gbCertificate.Enabled = false;
                gbInsertDirectory.Enabled = false;
                btnOk.Enabled = false;
                lblDisabled.Visible = true;
            }
        }

        private void BtnBrowse_Click(object sender, EventArgs e)
        {
            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                folderBrowserDialog.Description = "Vælg indlæsningsmappen";
                // The dialog opens at the current text. The box changes only when the user
                // confirms with OK.
                folderBrowserDialog.SelectedPath = txtInsertDirectory.Text;
                if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                    txtInsertDirectory.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Saves the settings through the configuration handler and closes with DialogResult.OK.
        /// The sections are the cached ones the message store reads, so its restart picks them up.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // The folder is created here, since the store only creates it when it starts. A
                // folder that cannot be created leaves the window open and nothing saved.
                var insertDirectory = new DirectoryInfo(txtInsertDirectory.Text.Trim());
                // Create does nothing for a folder that already exists. An empty or blank box
                // already fails in the DirectoryInfo constructor above with an ArgumentException,
                // which lands in the catch below.
                insertDirectory.Create();
                // Only the first listener's folder is replaced. With no listener configured, a new
                // one is added so the folder is still saved.
                if (_raspMessageStoreConfiguration.TimedFileListenerConfigurations.Count > 0)
                    _raspMessageStoreConfiguration.TimedFileListenerConfigurations[0].ListenDirectory = insertDirectory;
                else
                    _raspMessageStoreConfiguration.TimedFileListenerConfigurations.Add(new TimedFileListenerConfiguration { ListenDirectory = insertDirectory });
                _raspMessageStoreConfiguration.AutoSendOnInsert = chkAutoSendOnInsert.Checked;
                ConfigurationHandlerClient.SaveConfigurationSection(_raspMessageStoreConfiguration);

                // This runs after the store section is saved. If the certificate save throws, the
                // store settings stay saved while the window stays open.
                configurationCertificatesPart.Save();
            }
            catch (Exception ex)
            {
                ErrorWindow.ShowBlockingErrorWindow(ex);
                return;
            }

            // OK has no DialogResult of its own, so the result is set here, only after every save
            // has succeeded.
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.gbCertificate = new GroupBox();
            this.configurationCertificatesPart = new ConfigurationCertificatesPart();
            this.gbInsertDirectory = new GroupBox();
            this.lblInsertDirectory = new Label();
            this.txtInsertDirectory = new TextBox();
            this.btnBrowse = new Button();
            this.chkAutoSendOnInsert = new CheckBox();
            this.lblDisabled = new Label();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.gbCertificate.SuspendLayout();
            this.gbInsertDirectory.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbCertificate
            // 
            this.gbCertificate.Controls.Add(this.configurationCertificatesPart);
            this.gbCertificate.Location = new Point(12, 12);
            this.gbCertificate.Name = "gbCertificate";
            this.gbCertificate.Size = new Size(456, 56);
            this.gbCertificate.TabIndex = 0;
            this.gbCertificate.TabStop = false;
            this.gbCertificate.Text = "Certifikat";
            // 
            // configurationCertificatesPart
            // 
            this.configurationCertificatesPart.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.configurationCertificatesPart.Location = new Point(10, 22);
            this.configurationCertificatesPart.Name = "configurationCertificatesPart";
            this.configurationCertificatesPart.Size = new Size(436, 24);
            this.configurationCertificatesPart.TabIndex = 0;
            // 
            // gbInsertDirectory
            // 
            this.gbInsertDirectory.Controls.Add(this.lblInsertDirectory);
            this.gbInsertDirectory.Controls.Add(this.txtInsertDirectory);
            this.gbInsertDirectory.Controls.Add(this.btnBrowse);
            this.gbInsertDirectory.Controls.Add(this.chkAutoSendOnInsert);
            this.gbInsertDirectory.Location = new Point(12, 76);
            this.gbInsertDirectory.Name = "gbInsertDirectory";
            this.gbInsertDirectory.Size = new Size(456, 80);
            this.gbInsertDirectory.TabIndex = 1;
            this.gbInsertDirectory.TabStop = false;
            this.gbInsertDirectory.Text = "Indlæsning";
            // 
            // lblInsertDirectory
            // 
            this.lblInsertDirectory.AutoSize = true;
            this.lblInsertDirectory.Location = new Point(10, 25);
            this.lblInsertDirectory.Name = "lblInsertDirectory";
            this.lblInsertDirectory.Size = new Size(100, 13);
            this.lblInsertDirectory.TabIndex = 0;
            this.lblInsertDirectory.Text = "Indlæsningsmappe:";
            // 
            // txtInsertDirectory
            // 
            this.txtInsertDirectory.Location = new Point(120, 22);
            this.txtInsertDirectory.Name = "txtInsertDirectory";
            this.txtInsertDirectory.Size = new Size(235, 20);
            this.txtInsertDirectory.TabIndex = 1;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new Point(361, 20);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new Size(85, 23);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "Gennemse...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new EventHandler(this.BtnBrowse_Click);
            // 
            // chkAutoSendOnInsert
            // 
            this.chkAutoSendOnInsert.AutoSize = true;
            this.chkAutoSendOnInsert.Location = new Point(13, 52);
            this.chkAutoSendOnInsert.Name = "chkAutoSendOnInsert";
            this.chkAutoSendOnInsert.Size = new Size(300, 17);
            this.chkAutoSendOnInsert.TabIndex = 3;
            this.chkAutoSendOnInsert.Text = "Afsend dokumenter automatisk, når de indlæses";
            this.chkAutoSendOnInsert.UseVisualStyleBackColor = true;
            // 
            // lblDisabled
            // 
            this.lblDisabled.AutoSize = true;
            this.lblDisabled.Location = new Point(12, 174);
            this.lblDisabled.Name = "lblDisabled";
            this.lblDisabled.Size = new Size(280, 13);
            this.lblDisabled.TabIndex = 5;
            this.lblDisabled.Text = "Konfigurationen er låst af din administrator.";
            this.lblDisabled.Visible = false;
            // 
            // btnOk
            // 
            this.btnOk.Location = new Point(312, 169);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.BtnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(393, 169);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Annuller";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ConfigurationForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(480, 204);
            this.Controls.Add(this.gbCertificate);
            this.Controls.Add(this.gbInsertDirectory);
            this.Controls.Add(this.lblDisabled);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Konfiguration";
            this.gbCertificate.ResumeLayout(false);
            this.gbInsertDirectory.ResumeLayout(false);
            this.gbInsertDirectory.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
