/*
 * A Windows Forms user control that wraps an owner-drawn, sorted combo box of certificates.
 * SetCertificates rebuilds the list. Unless the ShowExpiredCertificates app setting parses as
 * true, it leaves out expired certificates, but it keeps the one whose serial matches the given
 * selection. SetSelectedCertificate or SelectFirstCertificate then picks an entry, and each
 * selection change is passed on through SelectedCertificateChanged. The draw handler colours each
 * entry by expiry and private-key presence and shows its expiry date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using dk.gov.oiosi.security.lookup;

namespace dk.gov.oiosi.client.controls.certificate
{
    public class CertificateComboBox : UserControl
    {
        private readonly object _itemsLock = new object();
        /// <summary>
        /// Fixed once in the constructor and read by SetCertificates on every rebuild.
        /// </summary>
        private readonly bool showExpiredCertificates;
        private IContainer components;
        private ComboBox cbCertificates;
        private ToolTip toolTip1;

        public CertificateComboBox()
        {
            InitializeComponent();
            if (DesignMode)
            {
                showExpiredCertificates = true;
            }
            else
            {
                // A missing or non-boolean value makes TryParse fail, so expired certificates stay
                // hidden.
                if (!bool.TryParse(ConfigurationManager.AppSettings["ShowExpiredCertificates"],
                    out showExpiredCertificates))
                    showExpiredCertificates = false;
            }
        }

        public event SelecetedCertificateChangedEventHandler SelectedCertificateChanged;

        public void SetCertificates(IEnumerable<UiCertificate> certificates,
            CertificateStoreIdentification selectedCertificate)
        {
            // Clear makes each call replace the list rather than append to it, and BeginUpdate
            // holds back repainting until EndUpdate.
            cbCertificates.BeginUpdate();
            cbCertificates.Items.Clear();
            var currentTime = DateTime.Now;
            foreach (var loUiCertificate in certificates)
            {
                if (showExpiredCertificates)
                {
                    cbCertificates.Items.Add(loUiCertificate);
                }
                else
                {
                    // Every item is judged against the single timestamp taken before the loop,
                    // with the expiry text parsed in the current culture.
                    var expirationTime = DateTime.Parse(loUiCertificate.Certificate.Certificate.GetExpirationDateString());

                    // A certificate expiring exactly now counts as expired. An expired one is
                    // still listed when its serial matches the given selection, ignoring case, so
                    // a saved choice stays visible.
                    if (expirationTime.CompareTo(currentTime) > 0)
                    {
                        cbCertificates.Items.Add(loUiCertificate);
                    }
                    else if (loUiCertificate.SerialNumber.Equals(selectedCertificate.SerialNumber,
                        StringComparison.OrdinalIgnoreCase))
                        cbCertificates.Items.Add(loUiCertificate);
                }
            }

            cbCertificates.EndUpdate();
        }

        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        public UiCertificate SelectedCertificate => (UiCertificate) cbCertificates.SelectedItem;

        public void SetSelectedCertificate(CertificateStoreIdentification selectedCertificate)
        {
            lock (_itemsLock)
            {
                // Only an empty serial returns early. A null serial gives null, not 0, so it goes
                // on to FindCertificate and can match only an item whose serial is null.
                if (selectedCertificate.SerialNumber?.Length == 0)
                    return;
                var matchingCertificate = FindCertificate(selectedCertificate.SerialNumber,
                    selectedCertificate.StoreLocation,
                    selectedCertificate.StoreName);
                // With no match, the current selection is left as it was.
                if (matchingCertificate != null)
                    cbCertificates.SelectedItem = matchingCertificate;
            }
        }

        public void SelectFirstCertificate()
        {
            // Because the combo box is sorted, index 0 is the first item in sort order, not the
            // first one passed in.
            if (cbCertificates.Items.Count > 0)
                cbCertificates.SelectedIndex = 0;
        }

        private UiCertificate FindCertificate(string certificateSerialNumber,
            System.Security.Cryptography.X509Certificates.StoreLocation certificateStoreLocation,
            System.Security.Cryptography.X509Certificates.StoreName certificateStoreName)
        {
            foreach (UiCertificate item in cbCertificates.Items)
            {
                // All three fields must match, and the serial check here is case-sensitive, unlike
                // the filter in SetCertificates.
                if (item.SerialNumber == certificateSerialNumber && item.StoreLocation == certificateStoreLocation &&
                    item.StoreName == certificateStoreName)
                    return item;
            }

            return null;
        }

        private void CbCertificates_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedCertificate = (UiCertificate) cbCertificates.SelectedItem;
            // Subscribers receive null when the index becomes -1.
            SelectedCertificateChanged?.Invoke(selectedCertificate);
        }

        private void CbCertificates_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                // Index -1 (no item, e.g. an empty list) has only a background to draw.
                if (e.Index < 0)
                    return;
                var combo = (ComboBox) sender;
                var item = (UiCertificate) combo.Items[e.Index];

                var expirationTime = DateTime.Parse(item.Certificate.Certificate.GetExpirationDateString());
                Brush brush = null;
                // A valid entry is black, or white when highlighted. An expired one is gray, and a
                // missing private key turns either red.
                if (expirationTime.CompareTo(DateTime.Now) > 0)
                {
                    if (combo.SelectedIndex == -1)
                        brush = Brushes.Black;
                    else if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                        brush = Brushes.White;
                    else
                        brush = Brushes.Black;
                }
                else
                {
                    brush = Brushes.Gray;
                }

                if (!item.Certificate.Certificate.HasPrivateKey)
                {
                    brush = Brushes.Red;
                }

                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                var name = FormatCertificateDisplayName(item);
                e.Graphics.DrawString(name, combo.Font, brush, e.Bounds.X, e.Bounds.Y);
            }
            catch (Exception ex)
            {
                // Any failure while drawing, such as unparseable expiry text, is shown in a
                // message box instead of escaping from the paint call.
                MessageBox.Show(ex.Message);
            }
        }

        private string FormatCertificateDisplayName(UiCertificate certificate)
        {
            // The first ten characters of the expiry text are shown. Text shorter than that
            // throws, and the draw handler's catch reports it.
            var expireDate = certificate.Certificate.Certificate.GetExpirationDateString().Substring(0, 10);
            return string.Format("{0} - Udløber: {1}", certificate.DisplayString, expireDate);
        }

        /// <summary>
        /// components owns the tooltip, so disposing it releases the tooltip as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Owner-draw mode sends all item painting through CbCertificates_DrawItem.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            cbCertificates = new ComboBox();
            toolTip1 = new ToolTip(components);
            SuspendLayout();
            // 
            // cbCertificates
            // 
            cbCertificates.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbCertificates.DrawMode = DrawMode.OwnerDrawVariable;
            cbCertificates.FormattingEnabled = true;
            cbCertificates.Location = new Point(0, 0);
            cbCertificates.Name = "cbCertificates";
            cbCertificates.Size = new Size(335, 21);
            cbCertificates.Sorted = true;
            cbCertificates.TabIndex = 1;
            cbCertificates.DrawItem += CbCertificates_DrawItem;
            cbCertificates.SelectedIndexChanged += CbCertificates_SelectedIndexChanged;
            // 
            // CertificateComboBox
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            Controls.Add(cbCertificates);
            Name = "CertificateComboBox";
            Size = new Size(335, 21);
            ResumeLayout(false);
        }
    }
}
