namespace dk.gov.oiosi.client.ui.Messages
{
    partial class MessageStatusInformation
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components!=null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Metode til understøttelse af designer - ændr ikke 
        /// indholdet af denne metode med kodeeditoren.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.pnlDocumentInformation = new System.Windows.Forms.Panel();
            this.tlpDocumentInformation = new System.Windows.Forms.TableLayoutPanel();
            this.pnlDocumentInformationFrom = new System.Windows.Forms.Panel();
            this.lblDocumentInformationFromValue = new System.Windows.Forms.Label();
            this.lblDocumentInformationFraHeader = new System.Windows.Forms.Label();
            this.pnlDocumentInformationTo = new System.Windows.Forms.Panel();
            this.lblDocumentInformationToValue = new System.Windows.Forms.Label();
            this.lblDocumentInformationToHeader = new System.Windows.Forms.Label();
            this.pnlDocumentInformationId = new System.Windows.Forms.Panel();
            this.lblDocumentInformationIdValue = new System.Windows.Forms.Label();
            this.lblDocumentInformationIdHeader = new System.Windows.Forms.Label();
            this.pnlDocumentInformationType = new System.Windows.Forms.Panel();
            this.lblDocumentInformationTypeValue = new System.Windows.Forms.Label();
            this.lblDocumentInformationTypeHeader = new System.Windows.Forms.Label();
            this.pnlDocumentInformationToId = new System.Windows.Forms.Panel();
            this.lblDocumentInformationToIdValue = new System.Windows.Forms.Label();
            this.lblDocumentInformationToIdHeader = new System.Windows.Forms.Label();
            this.pnlDocumentInformationFromId = new System.Windows.Forms.Panel();
            this.lblDocumentInformationFromIdValue = new System.Windows.Forms.Label();
            this.lblDocumentInformationFromIdHeader = new System.Windows.Forms.Label();
            this.lblDocumentInformationHeader = new System.Windows.Forms.Label();
            this.pnlDocumentStatus = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.completetValueLabel = new System.Windows.Forms.Label();
            this.completedTxtLabel = new System.Windows.Forms.Label();
            this.pnlStatus = new System.Windows.Forms.Panel();
            this.lblStatusValue = new System.Windows.Forms.Label();
            this.lblStatusHeader = new System.Windows.Forms.Label();
            this.lblDocumentStatusHeader = new System.Windows.Forms.Label();
            this.pnlSignatureValidationProofMessageEncrypted = new System.Windows.Forms.Panel();
            this.lblSignatureValidationProofMessageEncryptedValue = new System.Windows.Forms.Label();
            this.lblSignatureValidationProofMessageEncryptedHeader = new System.Windows.Forms.Label();
            this.pnlSignatureValidationProofMessageUnchanged = new System.Windows.Forms.Panel();
            this.lblSignatureValidationProofMessageUnchangedValue = new System.Windows.Forms.Label();
            this.lblSignatureValidationProofMessageUnchangedHeader = new System.Windows.Forms.Label();
            this.pnlSignatureValidationProofSignatureValid = new System.Windows.Forms.Panel();
            this.lblSignatureValidationProofSignatureValidValue = new System.Windows.Forms.Label();
            this.lblSignatureValidationProofSignatureValidHeader = new System.Windows.Forms.Label();
            this.pnlSignatureValidationProofCertificateValid = new System.Windows.Forms.Panel();
            this.lblSignatureValidationProofCertificateValidValue = new System.Windows.Forms.Label();
            this.lblSignatureValidationProofCertificateValidHeader = new System.Windows.Forms.Label();
            this.pnlSignatureValidationProofTimestamp = new System.Windows.Forms.Panel();
            this.lblSignatureValidationProofTimestampValue = new System.Windows.Forms.Label();
            this.lblSignatureValidationProofTimestampHeader = new System.Windows.Forms.Label();
            this.pnlSignaturValidationProofStatus = new System.Windows.Forms.Panel();
            this.lblSignatureValidationProofStatusValue = new System.Windows.Forms.Label();
            this.lblSignatureValidationProof = new System.Windows.Forms.Label();
            this.pnlDocumentPath = new System.Windows.Forms.Panel();
            this.pnlDocumentPathValue = new System.Windows.Forms.Panel();
            this.txbxDocumentPathValue = new System.Windows.Forms.TextBox();
            this.lblDocumentPathHeader = new System.Windows.Forms.Label();
            this.pnlRemarks = new System.Windows.Forms.Panel();
            this.pnlRemarksValue = new System.Windows.Forms.Panel();
            this.linkFaq = new System.Windows.Forms.LinkLabel();
            this.txbxRemarksValue = new System.Windows.Forms.TextBox();
            this.lblRemarksHeader = new System.Windows.Forms.Label();
            this.pnlSignatureValidationProofStatus = new System.Windows.Forms.Panel();
            this.pnlSignatureValidationCertificateSubject = new System.Windows.Forms.Panel();
            this.txbxSignatureValidationProofCertificateSubjectValue = new System.Windows.Forms.TextBox();
            this.lblSignatureValidationProofCertificateSubjectHeader = new System.Windows.Forms.Label();
            this.tlpSignatureValidationProofStatus = new System.Windows.Forms.TableLayoutPanel();
            this.lblSignatureValidationProofStatus = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnlDocumentInformation.SuspendLayout();
            this.tlpDocumentInformation.SuspendLayout();
            this.pnlDocumentInformationFrom.SuspendLayout();
            this.pnlDocumentInformationTo.SuspendLayout();
            this.pnlDocumentInformationId.SuspendLayout();
            this.pnlDocumentInformationType.SuspendLayout();
            this.pnlDocumentInformationToId.SuspendLayout();
            this.pnlDocumentInformationFromId.SuspendLayout();
            this.pnlDocumentStatus.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlStatus.SuspendLayout();
            this.pnlSignatureValidationProofMessageEncrypted.SuspendLayout();
            this.pnlSignatureValidationProofMessageUnchanged.SuspendLayout();
            this.pnlSignatureValidationProofSignatureValid.SuspendLayout();
            this.pnlSignatureValidationProofCertificateValid.SuspendLayout();
            this.pnlSignatureValidationProofTimestamp.SuspendLayout();
            this.pnlSignaturValidationProofStatus.SuspendLayout();
            this.pnlDocumentPath.SuspendLayout();
            this.pnlDocumentPathValue.SuspendLayout();
            this.pnlRemarks.SuspendLayout();
            this.pnlRemarksValue.SuspendLayout();
            this.pnlSignatureValidationProofStatus.SuspendLayout();
            this.pnlSignatureValidationCertificateSubject.SuspendLayout();
            this.tlpSignatureValidationProofStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlDocumentInformation
            // 
            this.pnlDocumentInformation.Controls.Add(this.tlpDocumentInformation);
            this.pnlDocumentInformation.Controls.Add(this.lblDocumentInformationHeader);
            this.pnlDocumentInformation.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDocumentInformation.Location = new System.Drawing.Point(0, 0);
            this.pnlDocumentInformation.Name = "pnlDocumentInformation";
            this.pnlDocumentInformation.Size = new System.Drawing.Size(552, 85);
            this.pnlDocumentInformation.TabIndex = 0;
            // 
            // tlpDocumentInformation
            // 
            this.tlpDocumentInformation.ColumnCount = 2;
            this.tlpDocumentInformation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tlpDocumentInformation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 500F));
            this.tlpDocumentInformation.Controls.Add(this.pnlDocumentInformationFrom, 1, 1);
            this.tlpDocumentInformation.Controls.Add(this.pnlDocumentInformationTo, 0, 1);
            this.tlpDocumentInformation.Controls.Add(this.pnlDocumentInformationId, 1, 0);
            this.tlpDocumentInformation.Controls.Add(this.pnlDocumentInformationType, 0, 0);
            this.tlpDocumentInformation.Controls.Add(this.pnlDocumentInformationToId, 0, 2);
            this.tlpDocumentInformation.Controls.Add(this.pnlDocumentInformationFromId, 1, 2);
            this.tlpDocumentInformation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpDocumentInformation.Location = new System.Drawing.Point(0, 17);
            this.tlpDocumentInformation.Name = "tlpDocumentInformation";
            this.tlpDocumentInformation.RowCount = 3;
            this.tlpDocumentInformation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tlpDocumentInformation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tlpDocumentInformation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tlpDocumentInformation.Size = new System.Drawing.Size(552, 68);
            this.tlpDocumentInformation.TabIndex = 0;
            // 
            // pnlDocumentInformationFrom
            // 
            this.pnlDocumentInformationFrom.Controls.Add(this.lblDocumentInformationFromValue);
            this.pnlDocumentInformationFrom.Controls.Add(this.lblDocumentInformationFraHeader);
            this.pnlDocumentInformationFrom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDocumentInformationFrom.Location = new System.Drawing.Point(203, 22);
            this.pnlDocumentInformationFrom.Name = "pnlDocumentInformationFrom";
            this.pnlDocumentInformationFrom.Size = new System.Drawing.Size(494, 13);
            this.pnlDocumentInformationFrom.TabIndex = 5;
            // 
            // lblDocumentInformationFromValue
            // 
            this.lblDocumentInformationFromValue.AutoSize = true;
            this.lblDocumentInformationFromValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDocumentInformationFromValue.Location = new System.Drawing.Point(25, 0);
            this.lblDocumentInformationFromValue.Name = "lblDocumentInformationFromValue";
            this.lblDocumentInformationFromValue.Size = new System.Drawing.Size(11, 13);
            this.lblDocumentInformationFromValue.TabIndex = 1;
            this.lblDocumentInformationFromValue.Text = "*";
            // 
            // lblDocumentInformationFraHeader
            // 
            this.lblDocumentInformationFraHeader.AutoSize = true;
            this.lblDocumentInformationFraHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDocumentInformationFraHeader.Location = new System.Drawing.Point(0, 0);
            this.lblDocumentInformationFraHeader.Name = "lblDocumentInformationFraHeader";
            this.lblDocumentInformationFraHeader.Size = new System.Drawing.Size(25, 13);
            this.lblDocumentInformationFraHeader.TabIndex = 0;
            this.lblDocumentInformationFraHeader.Text = "Fra:";
            // 
            // pnlDocumentInformationTo
            // 
            this.pnlDocumentInformationTo.Controls.Add(this.lblDocumentInformationToValue);
            this.pnlDocumentInformationTo.Controls.Add(this.lblDocumentInformationToHeader);
            this.pnlDocumentInformationTo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDocumentInformationTo.Location = new System.Drawing.Point(3, 22);
            this.pnlDocumentInformationTo.Name = "pnlDocumentInformationTo";
            this.pnlDocumentInformationTo.Size = new System.Drawing.Size(194, 13);
            this.pnlDocumentInformationTo.TabIndex = 4;
            // 
            // lblDocumentInformationToValue
            // 
            this.lblDocumentInformationToValue.AutoSize = true;
            this.lblDocumentInformationToValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDocumentInformationToValue.Location = new System.Drawing.Point(21, 0);
            this.lblDocumentInformationToValue.Name = "lblDocumentInformationToValue";
            this.lblDocumentInformationToValue.Size = new System.Drawing.Size(11, 13);
            this.lblDocumentInformationToValue.TabIndex = 1;
            this.lblDocumentInformationToValue.Text = "*";
            // 
            // lblDocumentInformationToHeader
            // 
            this.lblDocumentInformationToHeader.AutoSize = true;
            this.lblDocumentInformationToHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDocumentInformationToHeader.Location = new System.Drawing.Point(0, 0);
            this.lblDocumentInformationToHeader.Name = "lblDocumentInformationToHeader";
            this.lblDocumentInformationToHeader.Size = new System.Drawing.Size(21, 13);
            this.lblDocumentInformationToHeader.TabIndex = 0;
            this.lblDocumentInformationToHeader.Text = "Til:";
            // 
            // pnlDocumentInformationId
            // 
            this.pnlDocumentInformationId.Controls.Add(this.lblDocumentInformationIdValue);
            this.pnlDocumentInformationId.Controls.Add(this.lblDocumentInformationIdHeader);
            this.pnlDocumentInformationId.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDocumentInformationId.Location = new System.Drawing.Point(203, 3);
            this.pnlDocumentInformationId.Name = "pnlDocumentInformationId";
            this.pnlDocumentInformationId.Size = new System.Drawing.Size(494, 13);
            this.pnlDocumentInformationId.TabIndex = 3;
            // 
            // lblDocumentInformationIdValue
            // 
            this.lblDocumentInformationIdValue.AutoSize = true;
            this.lblDocumentInformationIdValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDocumentInformationIdValue.Location = new System.Drawing.Point(19, 0);
            this.lblDocumentInformationIdValue.Name = "lblDocumentInformationIdValue";
            this.lblDocumentInformationIdValue.Size = new System.Drawing.Size(11, 13);
            this.lblDocumentInformationIdValue.TabIndex = 1;
            this.lblDocumentInformationIdValue.Text = "*";
            // 
            // lblDocumentInformationIdHeader
            // 
            this.lblDocumentInformationIdHeader.AutoSize = true;
            this.lblDocumentInformationIdHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDocumentInformationIdHeader.Location = new System.Drawing.Point(0, 0);
            this.lblDocumentInformationIdHeader.Name = "lblDocumentInformationIdHeader";
            this.lblDocumentInformationIdHeader.Size = new System.Drawing.Size(19, 13);
            this.lblDocumentInformationIdHeader.TabIndex = 0;
            this.lblDocumentInformationIdHeader.Text = "Id:";
            // 
            // pnlDocumentInformationType
            // 
            this.pnlDocumentInformationType.Controls.Add(this.lblDocumentInformationTypeValue);
            this.pnlDocumentInformationType.Controls.Add(this.lblDocumentInformationTypeHeader);
            this.pnlDocumentInformationType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDocumentInformationType.Location = new System.Drawing.Point(3, 3);
            this.pnlDocumentInformationType.Name = "pnlDocumentInformationType";
            this.pnlDocumentInformationType.Size = new System.Drawing.Size(194, 13);
            this.pnlDocumentInformationType.TabIndex = 2;
            // 
            // lblDocumentInformationTypeValue
            // 
            this.lblDocumentInformationTypeValue.AutoSize = true;
            this.lblDocumentInformationTypeValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDocumentInformationTypeValue.Location = new System.Drawing.Point(34, 0);
            this.lblDocumentInformationTypeValue.Name = "lblDocumentInformationTypeValue";
            this.lblDocumentInformationTypeValue.Size = new System.Drawing.Size(11, 13);
            this.lblDocumentInformationTypeValue.TabIndex = 1;
            this.lblDocumentInformationTypeValue.Text = "*";
            // 
            // lblDocumentInformationTypeHeader
            // 
            this.lblDocumentInformationTypeHeader.AutoSize = true;
            this.lblDocumentInformationTypeHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDocumentInformationTypeHeader.Location = new System.Drawing.Point(0, 0);
            this.lblDocumentInformationTypeHeader.Name = "lblDocumentInformationTypeHeader";
            this.lblDocumentInformationTypeHeader.Size = new System.Drawing.Size(34, 13);
            this.lblDocumentInformationTypeHeader.TabIndex = 0;
            this.lblDocumentInformationTypeHeader.Text = "Type:";
            // 
            // pnlDocumentInformationToId
            // 
            this.pnlDocumentInformationToId.Controls.Add(this.lblDocumentInformationToIdValue);
            this.pnlDocumentInformationToId.Controls.Add(this.lblDocumentInformationToIdHeader);
            this.pnlDocumentInformationToId.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDocumentInformationToId.Location = new System.Drawing.Point(3, 41);
            this.pnlDocumentInformationToId.Name = "pnlDocumentInformationToId";
            this.pnlDocumentInformationToId.Size = new System.Drawing.Size(194, 24);
            this.pnlDocumentInformationToId.TabIndex = 6;
            // 
            // lblDocumentInformationToIdValue
            // 
            this.lblDocumentInformationToIdValue.AutoSize = true;
            this.lblDocumentInformationToIdValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDocumentInformationToIdValue.Location = new System.Drawing.Point(32, 0);
            this.lblDocumentInformationToIdValue.Name = "lblDocumentInformationToIdValue";
            this.lblDocumentInformationToIdValue.Size = new System.Drawing.Size(11, 13);
            this.lblDocumentInformationToIdValue.TabIndex = 1;
            this.lblDocumentInformationToIdValue.Text = "*";
            // 
            // lblDocumentInformationToIdHeader
            // 
            this.lblDocumentInformationToIdHeader.AutoSize = true;
            this.lblDocumentInformationToIdHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDocumentInformationToIdHeader.Location = new System.Drawing.Point(0, 0);
            this.lblDocumentInformationToIdHeader.Name = "lblDocumentInformationToIdHeader";
            this.lblDocumentInformationToIdHeader.Size = new System.Drawing.Size(32, 13);
            this.lblDocumentInformationToIdHeader.TabIndex = 0;
            this.lblDocumentInformationToIdHeader.Text = "Til id:";
            // 
            // pnlDocumentInformationFromId
            // 
            this.pnlDocumentInformationFromId.Controls.Add(this.lblDocumentInformationFromIdValue);
            this.pnlDocumentInformationFromId.Controls.Add(this.lblDocumentInformationFromIdHeader);
            this.pnlDocumentInformationFromId.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDocumentInformationFromId.Location = new System.Drawing.Point(203, 41);
            this.pnlDocumentInformationFromId.Name = "pnlDocumentInformationFromId";
            this.pnlDocumentInformationFromId.Size = new System.Drawing.Size(494, 24);
            this.pnlDocumentInformationFromId.TabIndex = 7;
            // 
            // lblDocumentInformationFromIdValue
            // 
            this.lblDocumentInformationFromIdValue.AutoSize = true;
            this.lblDocumentInformationFromIdValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDocumentInformationFromIdValue.Location = new System.Drawing.Point(36, 0);
            this.lblDocumentInformationFromIdValue.Name = "lblDocumentInformationFromIdValue";
            this.lblDocumentInformationFromIdValue.Size = new System.Drawing.Size(11, 13);
            this.lblDocumentInformationFromIdValue.TabIndex = 1;
            this.lblDocumentInformationFromIdValue.Text = "*";
            // 
            // lblDocumentInformationFromIdHeader
            // 
            this.lblDocumentInformationFromIdHeader.AutoSize = true;
            this.lblDocumentInformationFromIdHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDocumentInformationFromIdHeader.Location = new System.Drawing.Point(0, 0);
            this.lblDocumentInformationFromIdHeader.Name = "lblDocumentInformationFromIdHeader";
            this.lblDocumentInformationFromIdHeader.Size = new System.Drawing.Size(36, 13);
            this.lblDocumentInformationFromIdHeader.TabIndex = 0;
            this.lblDocumentInformationFromIdHeader.Text = "Fra id:";
            // 
            // lblDocumentInformationHeader
            // 
            this.lblDocumentInformationHeader.AutoSize = true;
            this.lblDocumentInformationHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDocumentInformationHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDocumentInformationHeader.Location = new System.Drawing.Point(0, 0);
            this.lblDocumentInformationHeader.Name = "lblDocumentInformationHeader";
            this.lblDocumentInformationHeader.Size = new System.Drawing.Size(161, 17);
            this.lblDocumentInformationHeader.TabIndex = 1;
            this.lblDocumentInformationHeader.Text = "Dokumentinformation";
            // 
            // pnlDocumentStatus
            // 
            this.pnlDocumentStatus.Controls.Add(this.tableLayoutPanel1);
            this.pnlDocumentStatus.Controls.Add(this.lblDocumentStatusHeader);
            this.pnlDocumentStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDocumentStatus.Location = new System.Drawing.Point(0, 85);
            this.pnlDocumentStatus.Margin = new System.Windows.Forms.Padding(2);
            this.pnlDocumentStatus.Name = "pnlDocumentStatus";
            this.pnlDocumentStatus.Size = new System.Drawing.Size(552, 49);
            this.pnlDocumentStatus.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 500F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlStatus, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 17);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(552, 32);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.completetValueLabel);
            this.panel1.Controls.Add(this.completedTxtLabel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(203, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(494, 26);
            this.panel1.TabIndex = 3;
            // 
            // completetValueLabel
            // 
            this.completetValueLabel.AutoSize = true;
            this.completetValueLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.completetValueLabel.Location = new System.Drawing.Point(57, 0);
            this.completetValueLabel.Name = "completetValueLabel";
            this.completetValueLabel.Size = new System.Drawing.Size(11, 13);
            this.completetValueLabel.TabIndex = 1;
            this.completetValueLabel.Text = "*";
            // 
            // completedTxtLabel
            // 
            this.completedTxtLabel.AutoSize = true;
            this.completedTxtLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.completedTxtLabel.Location = new System.Drawing.Point(0, 0);
            this.completedTxtLabel.Name = "completedTxtLabel";
            this.completedTxtLabel.Size = new System.Drawing.Size(57, 13);
            this.completedTxtLabel.TabIndex = 0;
            this.completedTxtLabel.Text = "Tidspunkt:";
            // 
            // pnlStatus
            // 
            this.pnlStatus.Controls.Add(this.lblStatusValue);
            this.pnlStatus.Controls.Add(this.lblStatusHeader);
            this.pnlStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlStatus.Location = new System.Drawing.Point(3, 3);
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new System.Drawing.Size(194, 26);
            this.pnlStatus.TabIndex = 2;
            // 
            // lblStatusValue
            // 
            this.lblStatusValue.AutoSize = true;
            this.lblStatusValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblStatusValue.Location = new System.Drawing.Point(40, 0);
            this.lblStatusValue.Name = "lblStatusValue";
            this.lblStatusValue.Size = new System.Drawing.Size(11, 13);
            this.lblStatusValue.TabIndex = 1;
            this.lblStatusValue.Text = "*";
            // 
            // lblStatusHeader
            // 
            this.lblStatusHeader.AutoSize = true;
            this.lblStatusHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblStatusHeader.Location = new System.Drawing.Point(0, 0);
            this.lblStatusHeader.Name = "lblStatusHeader";
            this.lblStatusHeader.Size = new System.Drawing.Size(40, 13);
            this.lblStatusHeader.TabIndex = 0;
            this.lblStatusHeader.Text = "Status:";
            // 
            // lblDocumentStatusHeader
            // 
            this.lblDocumentStatusHeader.AutoSize = true;
            this.lblDocumentStatusHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDocumentStatusHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDocumentStatusHeader.Location = new System.Drawing.Point(0, 0);
            this.lblDocumentStatusHeader.Name = "lblDocumentStatusHeader";
            this.lblDocumentStatusHeader.Size = new System.Drawing.Size(124, 17);
            this.lblDocumentStatusHeader.TabIndex = 0;
            this.lblDocumentStatusHeader.Text = "Dokumentstatus";
            // 
            // pnlSignatureValidationProofMessageEncrypted
            // 
            this.pnlSignatureValidationProofMessageEncrypted.Controls.Add(this.lblSignatureValidationProofMessageEncryptedValue);
            this.pnlSignatureValidationProofMessageEncrypted.Controls.Add(this.lblSignatureValidationProofMessageEncryptedHeader);
            this.pnlSignatureValidationProofMessageEncrypted.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSignatureValidationProofMessageEncrypted.Location = new System.Drawing.Point(203, 43);
            this.pnlSignatureValidationProofMessageEncrypted.Name = "pnlSignatureValidationProofMessageEncrypted";
            this.pnlSignatureValidationProofMessageEncrypted.Size = new System.Drawing.Size(494, 17);
            this.pnlSignatureValidationProofMessageEncrypted.TabIndex = 8;
            // 
            // lblSignatureValidationProofMessageEncryptedValue
            // 
            this.lblSignatureValidationProofMessageEncryptedValue.AutoSize = true;
            this.lblSignatureValidationProofMessageEncryptedValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSignatureValidationProofMessageEncryptedValue.Location = new System.Drawing.Point(90, 0);
            this.lblSignatureValidationProofMessageEncryptedValue.Name = "lblSignatureValidationProofMessageEncryptedValue";
            this.lblSignatureValidationProofMessageEncryptedValue.Size = new System.Drawing.Size(11, 13);
            this.lblSignatureValidationProofMessageEncryptedValue.TabIndex = 1;
            this.lblSignatureValidationProofMessageEncryptedValue.Text = "*";
            // 
            // lblSignatureValidationProofMessageEncryptedHeader
            // 
            this.lblSignatureValidationProofMessageEncryptedHeader.AutoSize = true;
            this.lblSignatureValidationProofMessageEncryptedHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSignatureValidationProofMessageEncryptedHeader.Location = new System.Drawing.Point(0, 0);
            this.lblSignatureValidationProofMessageEncryptedHeader.Name = "lblSignatureValidationProofMessageEncryptedHeader";
            this.lblSignatureValidationProofMessageEncryptedHeader.Size = new System.Drawing.Size(90, 13);
            this.lblSignatureValidationProofMessageEncryptedHeader.TabIndex = 0;
            this.lblSignatureValidationProofMessageEncryptedHeader.Text = "Besked krypteret:";
            // 
            // pnlSignatureValidationProofMessageUnchanged
            // 
            this.pnlSignatureValidationProofMessageUnchanged.Controls.Add(this.lblSignatureValidationProofMessageUnchangedValue);
            this.pnlSignatureValidationProofMessageUnchanged.Controls.Add(this.lblSignatureValidationProofMessageUnchangedHeader);
            this.pnlSignatureValidationProofMessageUnchanged.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSignatureValidationProofMessageUnchanged.Location = new System.Drawing.Point(3, 43);
            this.pnlSignatureValidationProofMessageUnchanged.Name = "pnlSignatureValidationProofMessageUnchanged";
            this.pnlSignatureValidationProofMessageUnchanged.Size = new System.Drawing.Size(194, 17);
            this.pnlSignatureValidationProofMessageUnchanged.TabIndex = 7;
            // 
            // lblSignatureValidationProofMessageUnchangedValue
            // 
            this.lblSignatureValidationProofMessageUnchangedValue.AutoSize = true;
            this.lblSignatureValidationProofMessageUnchangedValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSignatureValidationProofMessageUnchangedValue.Location = new System.Drawing.Point(89, 0);
            this.lblSignatureValidationProofMessageUnchangedValue.Name = "lblSignatureValidationProofMessageUnchangedValue";
            this.lblSignatureValidationProofMessageUnchangedValue.Size = new System.Drawing.Size(11, 13);
            this.lblSignatureValidationProofMessageUnchangedValue.TabIndex = 1;
            this.lblSignatureValidationProofMessageUnchangedValue.Text = "*";
            // 
            // lblSignatureValidationProofMessageUnchangedHeader
            // 
            this.lblSignatureValidationProofMessageUnchangedHeader.AutoSize = true;
            this.lblSignatureValidationProofMessageUnchangedHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSignatureValidationProofMessageUnchangedHeader.Location = new System.Drawing.Point(0, 0);
            this.lblSignatureValidationProofMessageUnchangedHeader.Name = "lblSignatureValidationProofMessageUnchangedHeader";
            this.lblSignatureValidationProofMessageUnchangedHeader.Size = new System.Drawing.Size(89, 13);
            this.lblSignatureValidationProofMessageUnchangedHeader.TabIndex = 0;
            this.lblSignatureValidationProofMessageUnchangedHeader.Text = "Besked uændret:";
            // 
            // pnlSignatureValidationProofSignatureValid
            // 
            this.pnlSignatureValidationProofSignatureValid.Controls.Add(this.lblSignatureValidationProofSignatureValidValue);
            this.pnlSignatureValidationProofSignatureValid.Controls.Add(this.lblSignatureValidationProofSignatureValidHeader);
            this.pnlSignatureValidationProofSignatureValid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSignatureValidationProofSignatureValid.Location = new System.Drawing.Point(203, 23);
            this.pnlSignatureValidationProofSignatureValid.Name = "pnlSignatureValidationProofSignatureValid";
            this.pnlSignatureValidationProofSignatureValid.Size = new System.Drawing.Size(494, 14);
            this.pnlSignatureValidationProofSignatureValid.TabIndex = 6;
            // 
            // lblSignatureValidationProofSignatureValidValue
            // 
            this.lblSignatureValidationProofSignatureValidValue.AutoSize = true;
            this.lblSignatureValidationProofSignatureValidValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSignatureValidationProofSignatureValidValue.Location = new System.Drawing.Point(75, 0);
            this.lblSignatureValidationProofSignatureValidValue.Name = "lblSignatureValidationProofSignatureValidValue";
            this.lblSignatureValidationProofSignatureValidValue.Size = new System.Drawing.Size(11, 13);
            this.lblSignatureValidationProofSignatureValidValue.TabIndex = 1;
            this.lblSignatureValidationProofSignatureValidValue.Text = "*";
            // 
            // lblSignatureValidationProofSignatureValidHeader
            // 
            this.lblSignatureValidationProofSignatureValidHeader.AutoSize = true;
            this.lblSignatureValidationProofSignatureValidHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSignatureValidationProofSignatureValidHeader.Location = new System.Drawing.Point(0, 0);
            this.lblSignatureValidationProofSignatureValidHeader.Name = "lblSignatureValidationProofSignatureValidHeader";
            this.lblSignatureValidationProofSignatureValidHeader.Size = new System.Drawing.Size(75, 13);
            this.lblSignatureValidationProofSignatureValidHeader.TabIndex = 0;
            this.lblSignatureValidationProofSignatureValidHeader.Text = "Valid Signatur:";
            // 
            // pnlSignatureValidationProofCertificateValid
            // 
            this.pnlSignatureValidationProofCertificateValid.Controls.Add(this.lblSignatureValidationProofCertificateValidValue);
            this.pnlSignatureValidationProofCertificateValid.Controls.Add(this.lblSignatureValidationProofCertificateValidHeader);
            this.pnlSignatureValidationProofCertificateValid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSignatureValidationProofCertificateValid.Location = new System.Drawing.Point(3, 23);
            this.pnlSignatureValidationProofCertificateValid.Name = "pnlSignatureValidationProofCertificateValid";
            this.pnlSignatureValidationProofCertificateValid.Size = new System.Drawing.Size(194, 14);
            this.pnlSignatureValidationProofCertificateValid.TabIndex = 5;
            // 
            // lblSignatureValidationProofCertificateValidValue
            // 
            this.lblSignatureValidationProofCertificateValidValue.AutoSize = true;
            this.lblSignatureValidationProofCertificateValidValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSignatureValidationProofCertificateValidValue.Location = new System.Drawing.Point(76, 0);
            this.lblSignatureValidationProofCertificateValidValue.Name = "lblSignatureValidationProofCertificateValidValue";
            this.lblSignatureValidationProofCertificateValidValue.Size = new System.Drawing.Size(11, 13);
            this.lblSignatureValidationProofCertificateValidValue.TabIndex = 1;
            this.lblSignatureValidationProofCertificateValidValue.Text = "*";
            // 
            // lblSignatureValidationProofCertificateValidHeader
            // 
            this.lblSignatureValidationProofCertificateValidHeader.AutoSize = true;
            this.lblSignatureValidationProofCertificateValidHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSignatureValidationProofCertificateValidHeader.Location = new System.Drawing.Point(0, 0);
            this.lblSignatureValidationProofCertificateValidHeader.Name = "lblSignatureValidationProofCertificateValidHeader";
            this.lblSignatureValidationProofCertificateValidHeader.Size = new System.Drawing.Size(76, 13);
            this.lblSignatureValidationProofCertificateValidHeader.TabIndex = 0;
            this.lblSignatureValidationProofCertificateValidHeader.Text = "Valid certifikat:";
            // 
            // pnlSignatureValidationProofTimestamp
            // 
            this.pnlSignatureValidationProofTimestamp.Controls.Add(this.lblSignatureValidationProofTimestampValue);
            this.pnlSignatureValidationProofTimestamp.Controls.Add(this.lblSignatureValidationProofTimestampHeader);
            this.pnlSignatureValidationProofTimestamp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSignatureValidationProofTimestamp.Location = new System.Drawing.Point(203, 3);
            this.pnlSignatureValidationProofTimestamp.Name = "pnlSignatureValidationProofTimestamp";
            this.pnlSignatureValidationProofTimestamp.Size = new System.Drawing.Size(494, 14);
            this.pnlSignatureValidationProofTimestamp.TabIndex = 4;
            // 
            // lblSignatureValidationProofTimestampValue
            // 
            this.lblSignatureValidationProofTimestampValue.AutoSize = true;
            this.lblSignatureValidationProofTimestampValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSignatureValidationProofTimestampValue.Location = new System.Drawing.Point(104, 0);
            this.lblSignatureValidationProofTimestampValue.Name = "lblSignatureValidationProofTimestampValue";
            this.lblSignatureValidationProofTimestampValue.Size = new System.Drawing.Size(11, 13);
            this.lblSignatureValidationProofTimestampValue.TabIndex = 1;
            this.lblSignatureValidationProofTimestampValue.Text = "*";
            // 
            // lblSignatureValidationProofTimestampHeader
            // 
            this.lblSignatureValidationProofTimestampHeader.AutoSize = true;
            this.lblSignatureValidationProofTimestampHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSignatureValidationProofTimestampHeader.Location = new System.Drawing.Point(0, 0);
            this.lblSignatureValidationProofTimestampHeader.Name = "lblSignatureValidationProofTimestampHeader";
            this.lblSignatureValidationProofTimestampHeader.Size = new System.Drawing.Size(104, 13);
            this.lblSignatureValidationProofTimestampHeader.TabIndex = 0;
            this.lblSignatureValidationProofTimestampHeader.Text = "Valideringstidspunkt:";
            // 
            // pnlSignaturValidationProofStatus
            // 
            this.pnlSignaturValidationProofStatus.Controls.Add(this.lblSignatureValidationProofStatusValue);
            this.pnlSignaturValidationProofStatus.Controls.Add(this.lblSignatureValidationProof);
            this.pnlSignaturValidationProofStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSignaturValidationProofStatus.Location = new System.Drawing.Point(3, 3);
            this.pnlSignaturValidationProofStatus.Name = "pnlSignaturValidationProofStatus";
            this.pnlSignaturValidationProofStatus.Size = new System.Drawing.Size(194, 14);
            this.pnlSignaturValidationProofStatus.TabIndex = 3;
            // 
            // lblSignatureValidationProofStatusValue
            // 
            this.lblSignatureValidationProofStatusValue.AutoSize = true;
            this.lblSignatureValidationProofStatusValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSignatureValidationProofStatusValue.Location = new System.Drawing.Point(102, 0);
            this.lblSignatureValidationProofStatusValue.Name = "lblSignatureValidationProofStatusValue";
            this.lblSignatureValidationProofStatusValue.Size = new System.Drawing.Size(11, 13);
            this.lblSignatureValidationProofStatusValue.TabIndex = 1;
            this.lblSignatureValidationProofStatusValue.Text = "*";
            // 
            // lblSignatureValidationProof
            // 
            this.lblSignatureValidationProof.AutoSize = true;
            this.lblSignatureValidationProof.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSignatureValidationProof.Location = new System.Drawing.Point(0, 0);
            this.lblSignatureValidationProof.Name = "lblSignatureValidationProof";
            this.lblSignatureValidationProof.Size = new System.Drawing.Size(102, 13);
            this.lblSignatureValidationProof.TabIndex = 0;
            this.lblSignatureValidationProof.Text = "Signaturbevisstatus:";
            // 
            // pnlDocumentPath
            // 
            this.pnlDocumentPath.Controls.Add(this.pnlDocumentPathValue);
            this.pnlDocumentPath.Controls.Add(this.lblDocumentPathHeader);
            this.pnlDocumentPath.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDocumentPath.Location = new System.Drawing.Point(0, 241);
            this.pnlDocumentPath.Name = "pnlDocumentPath";
            this.pnlDocumentPath.Size = new System.Drawing.Size(552, 68);
            this.pnlDocumentPath.TabIndex = 2;
            // 
            // pnlDocumentPathValue
            // 
            this.pnlDocumentPathValue.Controls.Add(this.txbxDocumentPathValue);
            this.pnlDocumentPathValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDocumentPathValue.Location = new System.Drawing.Point(0, 17);
            this.pnlDocumentPathValue.Name = "pnlDocumentPathValue";
            this.pnlDocumentPathValue.Padding = new System.Windows.Forms.Padding(7, 2, 0, 0);
            this.pnlDocumentPathValue.Size = new System.Drawing.Size(552, 51);
            this.pnlDocumentPathValue.TabIndex = 2;
            // 
            // txbxDocumentPathValue
            // 
            this.txbxDocumentPathValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txbxDocumentPathValue.BackColor = System.Drawing.SystemColors.Window;
            this.txbxDocumentPathValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txbxDocumentPathValue.Location = new System.Drawing.Point(6, 5);
            this.txbxDocumentPathValue.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.txbxDocumentPathValue.Multiline = true;
            this.txbxDocumentPathValue.Name = "txbxDocumentPathValue";
            this.txbxDocumentPathValue.ReadOnly = true;
            this.txbxDocumentPathValue.Size = new System.Drawing.Size(462, 40);
            this.txbxDocumentPathValue.TabIndex = 1;
            this.txbxDocumentPathValue.Text = "*";
            // 
            // lblDocumentPathHeader
            // 
            this.lblDocumentPathHeader.AutoSize = true;
            this.lblDocumentPathHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDocumentPathHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDocumentPathHeader.Location = new System.Drawing.Point(0, 0);
            this.lblDocumentPathHeader.Name = "lblDocumentPathHeader";
            this.lblDocumentPathHeader.Size = new System.Drawing.Size(171, 17);
            this.lblDocumentPathHeader.TabIndex = 0;
            this.lblDocumentPathHeader.Text = "Dokumentsti / netværk";
            // 
            // pnlRemarks
            // 
            this.pnlRemarks.Controls.Add(this.pnlRemarksValue);
            this.pnlRemarks.Controls.Add(this.lblRemarksHeader);
            this.pnlRemarks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRemarks.Location = new System.Drawing.Point(0, 309);
            this.pnlRemarks.Name = "pnlRemarks";
            this.pnlRemarks.Size = new System.Drawing.Size(552, 74);
            this.pnlRemarks.TabIndex = 3;
            // 
            // pnlRemarksValue
            // 
            this.pnlRemarksValue.Controls.Add(this.linkFaq);
            this.pnlRemarksValue.Controls.Add(this.txbxRemarksValue);
            this.pnlRemarksValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRemarksValue.Location = new System.Drawing.Point(0, 17);
            this.pnlRemarksValue.Name = "pnlRemarksValue";
            this.pnlRemarksValue.Padding = new System.Windows.Forms.Padding(7, 2, 0, 0);
            this.pnlRemarksValue.Size = new System.Drawing.Size(552, 57);
            this.pnlRemarksValue.TabIndex = 2;
            // 
            // linkFaq
            // 
            this.linkFaq.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkFaq.AutoSize = true;
            this.linkFaq.Location = new System.Drawing.Point(0, 38);
            this.linkFaq.Name = "linkFaq";
            this.linkFaq.Size = new System.Drawing.Size(61, 13);
            this.linkFaq.TabIndex = 2;
            this.linkFaq.TabStop = true;
            this.linkFaq.Text = "Link til FAQ";
            // 
            // txbxRemarksValue
            // 
            this.txbxRemarksValue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txbxRemarksValue.BackColor = System.Drawing.SystemColors.Window;
            this.txbxRemarksValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txbxRemarksValue.Location = new System.Drawing.Point(6, 5);
            this.txbxRemarksValue.Multiline = true;
            this.txbxRemarksValue.Name = "txbxRemarksValue";
            this.txbxRemarksValue.ReadOnly = true;
            this.txbxRemarksValue.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txbxRemarksValue.Size = new System.Drawing.Size(543, 30);
            this.txbxRemarksValue.TabIndex = 1;
            this.txbxRemarksValue.Text = "*";
            // 
            // lblRemarksHeader
            // 
            this.lblRemarksHeader.AutoSize = true;
            this.lblRemarksHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblRemarksHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRemarksHeader.Location = new System.Drawing.Point(0, 0);
            this.lblRemarksHeader.Name = "lblRemarksHeader";
            this.lblRemarksHeader.Size = new System.Drawing.Size(113, 17);
            this.lblRemarksHeader.TabIndex = 0;
            this.lblRemarksHeader.Text = "Bemærkninger";
            // 
            // pnlSignatureValidationProofStatus
            // 
            this.pnlSignatureValidationProofStatus.Controls.Add(this.pnlSignatureValidationCertificateSubject);
            this.pnlSignatureValidationProofStatus.Controls.Add(this.tlpSignatureValidationProofStatus);
            this.pnlSignatureValidationProofStatus.Controls.Add(this.lblSignatureValidationProofStatus);
            this.pnlSignatureValidationProofStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSignatureValidationProofStatus.Location = new System.Drawing.Point(0, 134);
            this.pnlSignatureValidationProofStatus.Name = "pnlSignatureValidationProofStatus";
            this.pnlSignatureValidationProofStatus.Size = new System.Drawing.Size(552, 107);
            this.pnlSignatureValidationProofStatus.TabIndex = 4;
            // 
            // pnlSignatureValidationCertificateSubject
            // 
            this.pnlSignatureValidationCertificateSubject.Controls.Add(this.txbxSignatureValidationProofCertificateSubjectValue);
            this.pnlSignatureValidationCertificateSubject.Controls.Add(this.lblSignatureValidationProofCertificateSubjectHeader);
            this.pnlSignatureValidationCertificateSubject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSignatureValidationCertificateSubject.Location = new System.Drawing.Point(0, 80);
            this.pnlSignatureValidationCertificateSubject.Name = "pnlSignatureValidationCertificateSubject";
            this.pnlSignatureValidationCertificateSubject.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.pnlSignatureValidationCertificateSubject.Size = new System.Drawing.Size(552, 27);
            this.pnlSignatureValidationCertificateSubject.TabIndex = 2;
            // 
            // txbxSignatureValidationProofCertificateSubjectValue
            // 
            this.txbxSignatureValidationProofCertificateSubjectValue.BackColor = System.Drawing.SystemColors.Window;
            this.txbxSignatureValidationProofCertificateSubjectValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txbxSignatureValidationProofCertificateSubjectValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txbxSignatureValidationProofCertificateSubjectValue.Location = new System.Drawing.Point(79, 0);
            this.txbxSignatureValidationProofCertificateSubjectValue.Name = "txbxSignatureValidationProofCertificateSubjectValue";
            this.txbxSignatureValidationProofCertificateSubjectValue.ReadOnly = true;
            this.txbxSignatureValidationProofCertificateSubjectValue.Size = new System.Drawing.Size(473, 13);
            this.txbxSignatureValidationProofCertificateSubjectValue.TabIndex = 1;
            // 
            // lblSignatureValidationProofCertificateSubjectHeader
            // 
            this.lblSignatureValidationProofCertificateSubjectHeader.AutoSize = true;
            this.lblSignatureValidationProofCertificateSubjectHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSignatureValidationProofCertificateSubjectHeader.Location = new System.Drawing.Point(2, 0);
            this.lblSignatureValidationProofCertificateSubjectHeader.Name = "lblSignatureValidationProofCertificateSubjectHeader";
            this.lblSignatureValidationProofCertificateSubjectHeader.Size = new System.Drawing.Size(77, 13);
            this.lblSignatureValidationProofCertificateSubjectHeader.TabIndex = 0;
            this.lblSignatureValidationProofCertificateSubjectHeader.Text = "Certifikatemne:";
            // 
            // tlpSignatureValidationProofStatus
            // 
            this.tlpSignatureValidationProofStatus.ColumnCount = 2;
            this.tlpSignatureValidationProofStatus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tlpSignatureValidationProofStatus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 500F));
            this.tlpSignatureValidationProofStatus.Controls.Add(this.pnlSignatureValidationProofMessageEncrypted, 1, 2);
            this.tlpSignatureValidationProofStatus.Controls.Add(this.pnlSignaturValidationProofStatus, 0, 0);
            this.tlpSignatureValidationProofStatus.Controls.Add(this.pnlSignatureValidationProofMessageUnchanged, 0, 2);
            this.tlpSignatureValidationProofStatus.Controls.Add(this.pnlSignatureValidationProofTimestamp, 1, 0);
            this.tlpSignatureValidationProofStatus.Controls.Add(this.pnlSignatureValidationProofSignatureValid, 1, 1);
            this.tlpSignatureValidationProofStatus.Controls.Add(this.pnlSignatureValidationProofCertificateValid, 0, 1);
            this.tlpSignatureValidationProofStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpSignatureValidationProofStatus.Location = new System.Drawing.Point(0, 17);
            this.tlpSignatureValidationProofStatus.Name = "tlpSignatureValidationProofStatus";
            this.tlpSignatureValidationProofStatus.RowCount = 3;
            this.tlpSignatureValidationProofStatus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpSignatureValidationProofStatus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpSignatureValidationProofStatus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpSignatureValidationProofStatus.Size = new System.Drawing.Size(552, 63);
            this.tlpSignatureValidationProofStatus.TabIndex = 1;
            // 
            // lblSignatureValidationProofStatus
            // 
            this.lblSignatureValidationProofStatus.AutoSize = true;
            this.lblSignatureValidationProofStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSignatureValidationProofStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSignatureValidationProofStatus.Location = new System.Drawing.Point(0, 0);
            this.lblSignatureValidationProofStatus.Name = "lblSignatureValidationProofStatus";
            this.lblSignatureValidationProofStatus.Size = new System.Drawing.Size(181, 17);
            this.lblSignatureValidationProofStatus.TabIndex = 0;
            this.lblSignatureValidationProofStatus.Text = "Status for signaturbevis";
            // 
            // MessageStatusInformation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.pnlRemarks);
            this.Controls.Add(this.pnlDocumentPath);
            this.Controls.Add(this.pnlSignatureValidationProofStatus);
            this.Controls.Add(this.pnlDocumentStatus);
            this.Controls.Add(this.pnlDocumentInformation);
            this.Name = "MessageStatusInformation";
            this.Size = new System.Drawing.Size(552, 383);
            this.pnlDocumentInformation.ResumeLayout(false);
            this.pnlDocumentInformation.PerformLayout();
            this.tlpDocumentInformation.ResumeLayout(false);
            this.pnlDocumentInformationFrom.ResumeLayout(false);
            this.pnlDocumentInformationFrom.PerformLayout();
            this.pnlDocumentInformationTo.ResumeLayout(false);
            this.pnlDocumentInformationTo.PerformLayout();
            this.pnlDocumentInformationId.ResumeLayout(false);
            this.pnlDocumentInformationId.PerformLayout();
            this.pnlDocumentInformationType.ResumeLayout(false);
            this.pnlDocumentInformationType.PerformLayout();
            this.pnlDocumentInformationToId.ResumeLayout(false);
            this.pnlDocumentInformationToId.PerformLayout();
            this.pnlDocumentInformationFromId.ResumeLayout(false);
            this.pnlDocumentInformationFromId.PerformLayout();
            this.pnlDocumentStatus.ResumeLayout(false);
            this.pnlDocumentStatus.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlStatus.ResumeLayout(false);
            this.pnlStatus.PerformLayout();
            this.pnlSignatureValidationProofMessageEncrypted.ResumeLayout(false);
            this.pnlSignatureValidationProofMessageEncrypted.PerformLayout();
            this.pnlSignatureValidationProofMessageUnchanged.ResumeLayout(false);
            this.pnlSignatureValidationProofMessageUnchanged.PerformLayout();
            this.pnlSignatureValidationProofSignatureValid.ResumeLayout(false);
            this.pnlSignatureValidationProofSignatureValid.PerformLayout();
            this.pnlSignatureValidationProofCertificateValid.ResumeLayout(false);
            this.pnlSignatureValidationProofCertificateValid.PerformLayout();
            this.pnlSignatureValidationProofTimestamp.ResumeLayout(false);
            this.pnlSignatureValidationProofTimestamp.PerformLayout();
            this.pnlSignaturValidationProofStatus.ResumeLayout(false);
            this.pnlSignaturValidationProofStatus.PerformLayout();
            this.pnlDocumentPath.ResumeLayout(false);
            this.pnlDocumentPath.PerformLayout();
            this.pnlDocumentPathValue.ResumeLayout(false);
            this.pnlDocumentPathValue.PerformLayout();
            this.pnlRemarks.ResumeLayout(false);
            this.pnlRemarks.PerformLayout();
            this.pnlRemarksValue.ResumeLayout(false);
            this.pnlRemarksValue.PerformLayout();
            this.pnlSignatureValidationProofStatus.ResumeLayout(false);
            this.pnlSignatureValidationProofStatus.PerformLayout();
            this.pnlSignatureValidationCertificateSubject.ResumeLayout(false);
            this.pnlSignatureValidationCertificateSubject.PerformLayout();
            this.tlpSignatureValidationProofStatus.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlDocumentInformation;
        private System.Windows.Forms.Label lblDocumentInformationHeader;
        private System.Windows.Forms.Panel pnlDocumentStatus;
        private System.Windows.Forms.Panel pnlDocumentPath;
        private System.Windows.Forms.Label lblDocumentStatusHeader;
        private System.Windows.Forms.Panel pnlDocumentInformationType;
        private System.Windows.Forms.Label lblDocumentInformationTypeValue;
        private System.Windows.Forms.Label lblDocumentInformationTypeHeader;
        private System.Windows.Forms.Panel pnlDocumentInformationId;
        private System.Windows.Forms.Label lblDocumentInformationIdValue;
        private System.Windows.Forms.Label lblDocumentInformationIdHeader;
        private System.Windows.Forms.Panel pnlDocumentInformationFrom;
        private System.Windows.Forms.Label lblDocumentInformationFromValue;
        private System.Windows.Forms.Label lblDocumentInformationFraHeader;
        private System.Windows.Forms.Panel pnlDocumentInformationTo;
        private System.Windows.Forms.Label lblDocumentInformationToValue;
        private System.Windows.Forms.Label lblDocumentInformationToHeader;
        private System.Windows.Forms.Panel pnlStatus;
        private System.Windows.Forms.Label lblStatusValue;
        private System.Windows.Forms.Label lblStatusHeader;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label completetValueLabel;
        private System.Windows.Forms.Label completedTxtLabel;
        private System.Windows.Forms.Panel pnlRemarks;
        private System.Windows.Forms.TextBox txbxRemarksValue;
        private System.Windows.Forms.Label lblRemarksHeader;
        private System.Windows.Forms.Panel pnlSignatureValidationProofStatus;
        private System.Windows.Forms.Label lblSignatureValidationProofStatus;
        private System.Windows.Forms.TableLayoutPanel tlpSignatureValidationProofStatus;
        private System.Windows.Forms.Panel pnlSignaturValidationProofStatus;
        private System.Windows.Forms.Label lblSignatureValidationProofStatusValue;
        private System.Windows.Forms.Label lblSignatureValidationProof;
        private System.Windows.Forms.Panel pnlSignatureValidationProofSignatureValid;
        private System.Windows.Forms.Label lblSignatureValidationProofSignatureValidValue;
        private System.Windows.Forms.Label lblSignatureValidationProofSignatureValidHeader;
        private System.Windows.Forms.Panel pnlSignatureValidationProofCertificateValid;
        private System.Windows.Forms.Label lblSignatureValidationProofCertificateValidValue;
        private System.Windows.Forms.Label lblSignatureValidationProofCertificateValidHeader;
        private System.Windows.Forms.Panel pnlSignatureValidationProofTimestamp;
        private System.Windows.Forms.Label lblSignatureValidationProofTimestampValue;
        private System.Windows.Forms.Label lblSignatureValidationProofTimestampHeader;
        private System.Windows.Forms.Panel pnlSignatureValidationProofMessageEncrypted;
        private System.Windows.Forms.Label lblSignatureValidationProofMessageEncryptedValue;
        private System.Windows.Forms.Label lblSignatureValidationProofMessageEncryptedHeader;
        private System.Windows.Forms.Panel pnlSignatureValidationProofMessageUnchanged;
        private System.Windows.Forms.Label lblSignatureValidationProofMessageUnchangedValue;
        private System.Windows.Forms.Label lblSignatureValidationProofMessageUnchangedHeader;
        private System.Windows.Forms.TextBox txbxDocumentPathValue;
        private System.Windows.Forms.Label lblDocumentPathHeader;
        private System.Windows.Forms.Panel pnlDocumentPathValue;
        private System.Windows.Forms.Panel pnlRemarksValue;
        private System.Windows.Forms.Panel pnlSignatureValidationCertificateSubject;
        private System.Windows.Forms.Label lblSignatureValidationProofCertificateSubjectHeader;
        private System.Windows.Forms.TableLayoutPanel tlpDocumentInformation;
        private System.Windows.Forms.Panel pnlDocumentInformationToId;
        private System.Windows.Forms.Label lblDocumentInformationToIdValue;
        private System.Windows.Forms.Label lblDocumentInformationToIdHeader;
        private System.Windows.Forms.Panel pnlDocumentInformationFromId;
        private System.Windows.Forms.Label lblDocumentInformationFromIdValue;
        private System.Windows.Forms.Label lblDocumentInformationFromIdHeader;
        private System.Windows.Forms.LinkLabel linkFaq;
        private System.Windows.Forms.TextBox txbxSignatureValidationProofCertificateSubjectValue;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
