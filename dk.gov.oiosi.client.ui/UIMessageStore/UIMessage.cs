/*
 * Wraps one store message for the interface. It exposes the message's metadata as display
 * properties and takes its permissions from the parent UIFolder. Delete, send and reparse are
 * forwarded to that folder. It also fills list view rows by reading the metadata properties named
 * by the folder's column headers through reflection. The constructor subscribes to the message's
 * MessageChanged event and re-raises it as UIMessageChanged with the wrapper itself as argument. A
 * row must be filled with SetListViewItemValues before UpdateListViewItemValues can refresh it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using dk.zenlalin.common;
using dk.gov.oiosi.client.MessageStore.RASP;
using dk.gov.oiosi.exception;
using dk.gov.oiosi.security;
using System.Xml;

namespace dk.gov.oiosi.client.ui.UIMessageStore
{
    /// <summary>
    /// Represents a message within the RASP messagestore
    /// </summary>
    public class UIMessage
    {
        /// <summary>
        /// Raised with this wrapper whenever the wrapped message reports a change, and also
        /// directly after Reparse.
        /// </summary>
        public event UIMessageChangedEventHandler UIMessageChanged;
        private readonly UIFolder _parent;
        private readonly IMessage _message;
        /// <summary>
        /// Danish yes and no texts returned by the boolean signature proof properties below.
        /// </summary>
        private const string yesTxt = "ja";
        private const string noTxt = "nej";

        public UIMessage(IMessage message, UIFolder parent)
        {
            _parent = parent;
            _message = message;
            // Each wrapper created for a message adds its own handler, so two wrappers of the same
            // message both raise UIMessageChanged.
            message.MessageChanged += Message_MessageChanged;
        }

        public IMessage Message
        {
            get { return _message; }
        }

        public UIFolder Parent
        {
            get { return _parent; }
        }


        public Guid Id
        {
            get { return _message.Id; }
        }

        public string Name
        {
            get { return _message.Name; }
        }

        /// <summary>
        /// List columns read metadata properties by reflection, not these wrapper properties, so
        /// renaming a wrapper property does not change what the columns show.
        /// </summary>
        public string DocumentTypeName
        {
            get { return _message.Metadata.DocumentTypeName; }
        }
        
        public Guid DocumentTypeId
        {
            get { return _message.Metadata.DocumentTypeId; }
        }


        public string DocumentNamespace
        {
            get { return _message.Metadata.DocumentNamespace; }
        }

        public UInt64 DocumentSize
        {
            get { return _message.Metadata.DocumentSize; }
        }

        public string DocumentPath
        {
            get { return _message.DocumentPath; }
        }

        public string UniqueDocumentID
        {
            // The unique id is turned into text with its own ToString, so the format of the
            // metadata value decides what is shown.
            get { return _message.Metadata.UniqueDocumentId.ToString(); }
        }

        public string DocumentId
        {
            get {return _message.Metadata.DocumentId; }
        }

        public string Sender
        {
            get { return _message.Metadata.Sender; }
        }

        public string SenderEndpoint
        {
            get { return _message.Metadata.SenderEndpointKey; }
        }

        public string Destination
        {
            get { return _message.Metadata.Destination; }
        }

        public string DestinationEndpoint
        {
            get { return _message.Metadata.DestinationEndpointKey; }
        }

        public string MessageStatus
        {
            get { return _message.Metadata.MessageStatus; }
        }

        public string TimeSendCompleted
        {
            get { return _message.Metadata.TimeSendCompleted.ToString(); }
        }

        public string MessageIdentifier
        {
            get { return _message.Metadata.MessageIdentifier; }
        }
        public string SignatureValidationProofStatus
        {
            get
            {
                // Only messages on an Internet-type network, or with no known network, report a
                // validation status; others get an empty string.
                Network network = string.IsNullOrWhiteSpace(Message.Metadata.NetworkKey) ? null : dk.zenlalin.common.Network.Networks.FirstOrDefault(e => e.Key == Message.Metadata.NetworkKey);

                // A blank key, or a key matching no entry in Network.Networks, leaves network
                // null, and the proof checks run. A matching network lets them run only when its
                // type is RASP_LOCAL.
                if (network != null && network.NetworkType != NetworkType.RASP_LOCAL)
                {
                    return "";
                }
                else
                {
                    // No proof means the message was never validated; any single failed check
                    // gives the same failure text.
                    if (SignatureValidationProof == null)
                    {
                        return "Ikke valideret";
                    }

                    // The checks run in the order encrypted, unchanged, certificate, signature,
                    // and the first false one ends the property.
                    if (!SignatureValidationProof.EncryptedMessage)
                    {
                        return "Validering fejlede";
                    }

                    if (!SignatureValidationProof.UnchangedMessage)
                    {
                        return "Validering fejlede";
                    }

                    if (!SignatureValidationProof.ValidCertificate)
                    {

                        return "Validering fejlede";
                    }

                    if (!SignatureValidationProof.ValidSignature)
                    {
                        return "Validering fejlede";
                    }
                }
                // Reached only when a proof exists and all four of its checks are true.
                return "Valideret";
            }

        }

        /// <summary>
        /// These properties read the proof directly and throw when no proof is attached; check
        /// SignatureValidationProofStatus first.
        /// </summary>
        public string SignatureValidationProofCertificateValid
        {
            get
            {
                if (SignatureValidationProof.ValidCertificate)
                {
                    return yesTxt;
                }
                else
                {
                    return noTxt;
                }
            }

        }

        public string SignatureValidationProofMessageEncrypted
        {
            get
            {
                if (SignatureValidationProof.EncryptedMessage)
                {
                    return yesTxt;
                }
                else
                {
                    return noTxt;
                }
            }

        }

        public string SignatureValidationProofMessageUnchanged
        {
            get
            {
                if (SignatureValidationProof.UnchangedMessage)
                {
                    return yesTxt;
                }
                else
                {
                    return noTxt;
                }
            }

        }

        public string SignatureValidationProofSignatureValid
        {

            get
            {
                if (SignatureValidationProof.ValidSignature)
                {
                    return yesTxt;
                }
                else
                {
                    return noTxt;
                }
            }

        }


        public string SignatureValidationProofTimestamp
        {
            // The timestamp is shown through its own ToString, so its format follows that type's
            // default.
            get { return SignatureValidationProof.TimeStamp.ToString(); }

        }

        public string SignatureValidationProofCertificateSubject
        {
            get { return SignatureValidationProof.CertificateSubject; }

        }
        public string ErrorMessage
        {
            get { return _message.Metadata.ErrorMessage; }
        }

        /// <summary>
        /// All the proof properties above read through here, so each access reflects the proof
        /// currently held in the metadata.
        /// </summary>
        public ISignatureValidationProof SignatureValidationProof
        {
            get { return _message.Metadata.SignatureValidationProof; }
        }

        public XmlDocument GetDocument()
        {
            return _message.GetDocument();
        }

        public void GenerateMessageIdentifier()
        {
            _message.Metadata.GenerateMessageIdentifier();
        }


        /// <summary>
        /// These permissions are asked of the parent folder on every access, so they follow that
        /// folder's name rules. A message keeps the folder it was wrapped with.
        /// </summary>
        public bool AllowDelete
        {
            get { return _parent.AllowDelete; }
        }

        public bool AllowSend
        {
            get { return _parent.AllowSend; }
        }

        public bool AllowShow
        {
            get { return _parent.AllowShow; }
        }

        public bool AllowPrint
        {
            get { return _parent.AllowPrint; }
        }

        public bool AllowMove
        {
            get { return _parent.AllowMove; }
        }

        /// <summary>
        /// Updates the DocumentTypeId, as this feature is being removed.  To do this is a fine hack, and the code should be removed when the DocumentTypeId is removed from the messagestore 
        /// </summary>
        public void UpdateDocumentTypeId()
        {
            _message.UpdateDocumentTypeId();
        }

        /// <summary>
        /// deletes the message, but does not notify UI, so that the list and tree has to be updated explicitly
        /// </summary>
        public void Delete()
        {
            // This is the same check UIFolder.DeleteMessage makes, but with its own error code. A
            // null Name becomes an empty string in the exception.
            if (!AllowDelete)
            {
                string exceptionName = "";
                if (Name != null)
                {
                    exceptionName = Name;
                }
                throw new RaspMessageStoreDeleteViolationException(exceptionName, "E-REF01431");
            }

            // Routed through the folder, so the folder's own AllowDelete check and null check run
            // as well before the store deletes the message.
            _parent.DeleteMessage(this);
        }

        public void Send()
        {
            if (!AllowSend)
            {
                string exceptionName = "";
                    if (Name != null)
                    {
                        exceptionName = Name;
                    }
                throw new RaspMessageStoreSendViolationException(exceptionName, "E-REF01432");
            }

            // The folder repeats the AllowSend check and then hands the message to the store to
            // send.
            _parent.SendMessage(this);
        }

        public void Reparse()
        {
            if (!AllowSend)
            {
                string exceptionName = "";
                if (Name != null)
                {
                    exceptionName = Name;
                }
                throw new RaspMessageStoreSendViolationException(exceptionName, "E-REF01432");
            }

            // The store reparses first, and UIMessageChanged is then raised through the same
            // handler the message event uses, so listeners refresh even if the store fires no
            // change event.
            _parent.ReparseMessage(this);

            // Fire update event on model
            Message_MessageChanged(Message);
        }

        /// <summary>
        /// Fills a fresh item in column order: the first header sets the item text, the others are
        /// appended as named sub items so UpdateListViewItemValues can find them by property name.
        /// A metadata property that is missing throws; a null one shows as empty.
        /// </summary>
        public void SetListViewItemValues(ListViewItem item)
        {
            if (item == null) throw new NullArgumentException("The argument 'item' is null", "E-REF01433");
            // The tag lets a selected row be mapped back to this wrapper.
            item.Tag = this;

            // Header order sets column order. The headers belong to the folder, so every message
            // in it fills the same columns.
            var headers = _parent.Headers;
            var metadata = _message.Metadata;
            var metadataType = metadata.GetType();

            bool first = true;

            foreach (var header in headers)
            {
                var propName = header.Name;
                // GetProperty matches a public property by exact, case-sensitive name. For
                // example, a header named "DocumentId" reads metadata.DocumentId.
                var value = metadataType.GetProperty(propName).GetValue(metadata , null);
                var valueStr = value?.ToString() ?? string.Empty;

                if (first)
                {
                    item.Text = valueStr;
                    // SubItems[0] stands for the item's own text, so the raw value is kept as its
                    // tag just as the other columns keep theirs.
                    item.SubItems[0].Tag = value;
                    first = false;
                }
                else
                {
                    ListViewItem.ListViewSubItem sub = new ListViewItem.ListViewSubItem(item, valueStr);
                    sub.Tag = value;
                    // This name is the key UpdateListViewItemValues looks up. The first column
                    // needs none because it is read from item.Text.
                    sub.Name = propName;


                    item.SubItems.Add(sub);
                }
            }
        }

        /// <summary>
        /// Refreshes an existing row in place, with the same reflection lookup as
        /// SetListViewItemValues. For the first column only item.Text is rewritten.
        /// </summary>
        public void UpdateListViewItemValues(ListViewItem item)
        {
            if (item == null) throw new NullArgumentException("The argument 'item' is null", "E-REF01433");

            var headers = _parent.Headers;
            var metadata = _message.Metadata;
            var metadataType = metadata.GetType();

            bool first = true;

            foreach (var header in headers)
            {
                var propName = header.Name;
                var value = metadataType.GetProperty(propName).GetValue(metadata, null);
                var valueStr = value?.ToString() ?? string.Empty;

                if (first)
                {
                    item.Text = valueStr;
                    first = false;
                }
                else
                {
                    // Relies on the sub items added by SetListViewItemValues; an item not filled
                    // that way yields null here.
                    ListViewItem.ListViewSubItem sub = item.SubItems[propName];
                    // Both text and raw value are replaced, so the tag keeps matching the text
                    // shown.
                    sub.Text = valueStr;
                    sub.Tag = value;
                }
            }
        }

        #region messageeventhandlers

        private void Message_MessageChanged(IMessage message)
        {
            // The handler is attached only to the wrapped message, so any other sender is treated
            // as an error. Listeners receive this wrapper rather than the store message.
            if (message != _message)
            {
                throw new Exception("E-REF01434: Create exception that update did not affect the current message");
            }
            UIMessageChanged?.Invoke(this);
        }

        #endregion eventhandlers
    }
}
