/*
 * Shows the details of one UIMessage: document parties and ids, send status, signature-proof
 * results, document path with the network used, and error remarks. SetMessage moves the
 * UIMessageChanged subscription to the new message and fills the controls through UpdateValues,
 * which re-invokes itself on the UI thread when called from another thread. SetClosing, or the
 * finalizer, removes the subscription, and after SetClosing no further updates are drawn. Scroll
 * bars on the remarks box are recalculated whenever its text or client size changes.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using dk.zenlalin.common;
using dk.gov.oiosi.client.MessageStore.RASP;
using dk.gov.oiosi.client.ui;
using dk.gov.oiosi.client.ui.UIMessageStore;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.client.ui.Messages
{
    public partial class MessageStatusInformation : UserControl
    {
        private UIMessage _message;
        /// <summary>
        /// Kept so the same delegate instance can be removed later; null means the control is not
        /// subscribed.
        /// </summary>
        private UIMessageChangedEventHandler _messageChangedEventHandler;
        private bool _isClosing;
        private readonly object theLock = new object();
        /// <summary>
        /// Stops the scroll-bar handler from re-entering itself, because setting ScrollBars can
        /// change the client size and raise ClientSizeChanged again on the same thread, where the
        /// lock alone would not block it.
        /// </summary>
        private bool busy;

        public MessageStatusInformation()
        {
            InitializeComponent();
            linkFaq.Text = "Klik her for at se Oftest Stillede Spørgsmål (FAQ)";
            // The link spans the whole text and carries the configured FAQ address with a fixed
            // fragment appended; with no "faqUrl" setting the concatenation leaves just the
            // fragment.
            linkFaq.Links.Add(0, linkFaq.Text.Length, ConfigurationManager.AppSettings["faqUrl"] + "#nemhandelklient");
            linkFaq.LinkClicked += LinkFaq_LinkClicked;
            // One delegate serves both events, so text changes and resizes run the same check.
            EventHandler eventHandler = TxbxRemarksValue_Changed;
            txbxRemarksValue.TextChanged += eventHandler;
            txbxRemarksValue.ClientSizeChanged += eventHandler;
        }

        ~MessageStatusInformation()
        {
            if (_message == null) return;
            StopEventListening();
        }

        public void SetClosing() {
            _isClosing = true;
            StopEventListening();
        }

        public void SetMessage(UIMessage message)
        {
            // Unregistrer som lytter på ændringer fra det gamle UIMessage
            if (_message != null)
            {
                _message.UIMessageChanged -= _messageChangedEventHandler;
            }
            // The old subscription is already gone at this point, so a null argument leaves the
            // previous values shown but no longer refreshed.
            _message = message ?? throw new NullArgumentException("The argument 'message' is null", "E-REF01321");
            // Values are filled before subscribing, so a change event can only arrive after the
            // first fill.
            UpdateValues();

            // Registrer som lytter på ændringer fra det nye UIMessage
            _messageChangedEventHandler = Message_UIMessageChanged;
            message.UIMessageChanged += _messageChangedEventHandler;

        }

        private delegate void UpdateValuesCallback();

        private void UpdateValues()
        {
            // Skips all work once the application or this control is shutting down.
            if (ClientApplication.IsClosing()) return;
            if (_isClosing) return;
            if (InvokeRequired)
            {
                // Invoke blocks until the same method has run on the UI thread, where
                // InvokeRequired is false.
                Invoke(new UpdateValuesCallback(UpdateValues), new object[] { });
            }
            else
            {
                lblDocumentInformationTypeValue.Text = _message.DocumentTypeName;
                lblDocumentInformationIdValue.Text = _message.DocumentId;
                lblDocumentInformationFromValue.Text = _message.Sender;
                lblDocumentInformationToValue.Text = _message.Destination;
                lblDocumentInformationFromIdValue.Text = _message.SenderEndpoint;
                lblDocumentInformationToIdValue.Text = _message.DestinationEndpoint;

                // Reset on every fill because the gateway branch below may have hidden this
                // section for an earlier message.
                pnlSignatureValidationProofStatus.Visible = true;
                lblStatusValue.Text = _message.MessageStatus;
                completetValueLabel.Text = _message.TimeSendCompleted;

                lblSignatureValidationProofStatusValue.Text = _message.SignatureValidationProofStatus;

                // Without a proof the headers are greyed out and the values blanked, so nothing
                // from a previously shown message remains.
                if (_message.SignatureValidationProof != null)
                {
                    lblSignatureValidationProofCertificateValidHeader.Enabled = true;
                    lblSignatureValidationProofMessageEncryptedHeader.Enabled = true;
                    lblSignatureValidationProofMessageUnchangedHeader.Enabled = true;
                    lblSignatureValidationProofSignatureValidHeader.Enabled = true;
                    lblSignatureValidationProofTimestampHeader.Enabled = true;
                    lblSignatureValidationProofCertificateSubjectHeader.Enabled = true;
                    lblSignatureValidationProofCertificateValidValue.Text = _message.SignatureValidationProofCertificateValid;
                    lblSignatureValidationProofMessageEncryptedValue.Text = _message.SignatureValidationProofMessageEncrypted;
                    lblSignatureValidationProofMessageUnchangedValue.Text = _message.SignatureValidationProofMessageUnchanged;
                    lblSignatureValidationProofSignatureValidValue.Text = _message.SignatureValidationProofSignatureValid;
                    lblSignatureValidationProofTimestampValue.Text = _message.SignatureValidationProofTimestamp;
                    txbxSignatureValidationProofCertificateSubjectValue.Text = _message.SignatureValidationProofCertificateSubject;
                }
                else
                {
                    lblSignatureValidationProofCertificateValidHeader.Enabled = false;
                    lblSignatureValidationProofMessageEncryptedHeader.Enabled = false;
                    lblSignatureValidationProofMessageUnchangedHeader.Enabled = false;
                    lblSignatureValidationProofSignatureValidHeader.Enabled = false;
                    lblSignatureValidationProofTimestampHeader.Enabled = false;
                    lblSignatureValidationProofCertificateSubjectHeader.Enabled = false;
                    lblSignatureValidationProofCertificateValidValue.Text = String.Empty;
                    lblSignatureValidationProofMessageEncryptedValue.Text = String.Empty;
                    lblSignatureValidationProofMessageUnchangedValue.Text = String.Empty;
                    lblSignatureValidationProofSignatureValidValue.Text = String.Empty;
                    lblSignatureValidationProofTimestampValue.Text = String.Empty;
                    txbxSignatureValidationProofCertificateSubjectValue.Text = String.Empty;
                }

                txbxDocumentPathValue.Text = _message.DocumentPath;
                var remarks = _message.ErrorMessage;
                if (string.IsNullOrEmpty(remarks))
                {
                    lblRemarksHeader.Enabled = false;
                    txbxRemarksValue.Text = string.Empty;
                    linkFaq.Visible = false;
                }
                else
                {
                    lblRemarksHeader.Enabled = true;

                    // Splits on '\n' and drops empty lines, e.g. "a\n\nb" gives the two lines "a"
                    // and "b"; a '\r' before a '\n' stays at the end of its line.
                    txbxRemarksValue.Lines = remarks.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    // link til FAQ skal kun kunne ses plus har det givet mening at linke til url'en, hvis den er sat op i konfigurationsfilen.
                    if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["faqUrl"]))
                    {
                        linkFaq.Visible = true;
                    }
                }

                var metadata = _message.Message.Metadata;
                if (metadata != null)
                {
                    // MEDDELELSEN ER SENDT GENNEM CPR!
                    if (metadata.NetworkType == NetworkType.GATEWAY_SERVICE)
                    {
                        // Here whitespace-only remarks also count as none, and the signature-proof
                        // section is hidden.
                        lblRemarksHeader.Enabled = !string.IsNullOrWhiteSpace(_message.ErrorMessage);
                        pnlSignatureValidationProofStatus.Visible = false;
                    }

                    // Assigning the path again replaces earlier lines, so the network line added
                    // below appears only once however often the message changes.
                    txbxDocumentPathValue.Text = _message.DocumentPath;
                    if (!string.IsNullOrWhiteSpace(metadata.NetworkKey))
                    {
                        var network = Network.Networks.FirstOrDefault(e => e.Key == metadata.NetworkKey);
                        // The label falls back to the key, and the ID part falls back from the
                        // known network type to the metadata type to "UKENDT"; e.g. key "X",
                        // absent from Networks, with no type gives "Benyttet netværk: X (ID:
                        // UKENDT##X##)".
                        var lines = txbxDocumentPathValue.Lines.AsEnumerable().Concat(new[] { $"Benyttet netværk: {network?.Label ?? metadata.NetworkKey} (ID: {network?.NetworkType.ToString() ?? metadata.NetworkType?.ToString() ?? "UKENDT"}##{metadata.NetworkKey}##{network?.BaseURL})" });
                        txbxDocumentPathValue.Lines = lines.Where(line => line != null).ToArray();
                    }
                }

                // Repaints the invalidated areas at once rather than waiting for the next paint
                // message.
                Update();
            }
        }

        private void LinkFaq_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Any failure while opening the link is swallowed, so a bad or missing address simply
            // does nothing.
            try
            {
                // mark the link as visited
                linkFaq.Links[linkFaq.Links.IndexOf(e.Link)].Visited = true;

                // launch the document in its native application
                Process.Start(e.Link.LinkData.ToString());
            }
            catch
            {
            }
        }

        private void StopEventListening()
        {
            // Clearing the handler below makes repeated calls, such as SetClosing followed by the
            // finalizer, do nothing.
            if (_messageChangedEventHandler == null) return;
            _message.UIMessageChanged -= _messageChangedEventHandler;
            _messageChangedEventHandler = null;
        }

        private void Message_UIMessageChanged(UIMessage message)
        {
            // Change events may come from any thread; UpdateValues does the marshalling.
            UpdateValues();
        }

        private void Label1_Click(object sender, EventArgs e)
        {

        }

        private void TxbxRemarksValue_Changed(object sender, EventArgs e)
        {
            lock (this.theLock)
            {
                if (busy)
                {
                    return;
                }

                busy = true;
                TextBox t = sender as TextBox;
                // Measures the full text in the box's font as a single block.
                var textSize = TextRenderer.MeasureText(t.Text, t.Font);

                // Find ud af om den er for kort
                bool isTooShort = t.ClientSize.Height < textSize.Height + Convert.ToInt32(t.Font.Size);
                // Find ud af om den er for smal
                bool isTooNarrow = t.ClientSize.Width < textSize.Width;

                // The four branches cover every combination of the two flags, so exactly one
                // scroll-bar setting is applied.
                if (isTooShort && isTooNarrow)
                {
                    t.ScrollBars = ScrollBars.Both;
                }
                else if (!isTooShort && !isTooNarrow)
                {
                    t.ScrollBars = ScrollBars.None;
                }
                else if (isTooShort && !isTooNarrow)
                {
                    t.ScrollBars = ScrollBars.Vertical;
                }
                else if (!isTooShort && isTooNarrow)
                {
                    t.ScrollBars = ScrollBars.Horizontal;
                }

                busy = false;
            }

        }
    }
}
