/*
 * Holds the metadata kept alongside one RASP message, in a shape XmlSerializer can read and write
 * under a fixed XML type name and namespace. Most property setters take a private lock, store the
 * value and raise MetadataChangedEvent while still holding the lock, so subscribers can persist
 * each change. Some members write their fields without raising the event: the setters of
 * MessageStatus, DocumentId, ResendAttempts and MessageIdentifier, both signature-proof setters,
 * and the error-message helpers. Custom properties live in a dictionary that is handed out only as
 * copies, with an array form for XML. Error text is built from exception chains, and the gateway's
 * send result is parsed on demand from stored JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Text;

using dk.gov.oiosi.client.MessageStore.RASP.Errors;
using dk.gov.oiosi.exception;
using dk.gov.oiosi.security;
using dk.zenlalin.common;
using static dk.gov.oiosi.client.Dispatching.SendingProcess;
using Newtonsoft.Json;

namespace dk.gov.oiosi.client.MessageStore.RASP {
    /// <summary>
    /// Metadata object.
    /// </summary>
    [XmlType("RASPMetadata", Namespace = "http://oiosi.dk/rasp/xml/2007/04/01/")]
    public class RaspMetadata : IRaspMetadata {
        /// <summary>
        /// Notifies about changes to metadata.
        /// </summary>
        public event MetadataChangedEventHandler MetadataChangedEvent;
        private string _name = "";

        private string _documentTypeName = "";
        private string _documentNamespace = "";
        private string _documentId = String.Empty;
        private ulong _documentSize;

        private string _sender = "";
        private string _senderEndpointKey = "";
        private readonly string _profileId = "";

        private string _destination = "";
        private string _destinationEndpointKey = "";
        private string _destinationEndpointKeyType = "";

        private string _messageStatus = "";
        private string _errorMessage = "";

        private Guid _uniqueDocumentId = Guid.Empty;

        private Guid _documentTypeId = Guid.Empty;
        private uint _resendAttempts = 0;


        // Times:
        private DateTime _timeCreated;
        private DateTime _timeSend;
        private DateTime _timeSendCompleted;
        private DateTime _timeRecieved;

        // Signature proof:
        private SignatureValidationProof _signatureValidationProof;
        /// <summary>
        /// Accessed only inside lockObject; readers receive copies, never the dictionary itself.
        /// </summary>
        private readonly Dictionary<string, string> _customProperties;

        private string _peekDocumentResponseJson = String.Empty;
        private string _sendDocumentResponseJson = String.Empty;
        private string _serviceEndpoint = String.Empty;

        private String _networkKey = String.Empty;
        private NetworkType? _networkType = null;

        private string _messageIdentifier = String.Empty;

        /// <summary>
        /// Guards the mutable fields in the setters. Monitor locks are reentrant, so a
        /// MetadataChangedEvent handler that sets another property on the same thread does not
        /// deadlock.
        /// </summary>
        readonly object lockObject = new object();

        /// <summary>
        /// Object constructor.
        /// </summary>
        public RaspMetadata() {
            // XmlSerializer needs this public parameterless constructor. It assigns fresh Guids to
            // MessageIdentifier and UniqueDocumentId, and the XML values replace them where the
            // document contains those elements. The times keep DateTime's default and DocumentSize
            // stays 0.
            _name = "";
            _documentTypeName = "";
            _documentNamespace = "";
            _documentId = "";

            _sender = "";
            _senderEndpointKey = "";

            _destination = "";
            _destinationEndpointKey = "";
            _destinationEndpointKeyType = "";

            _messageStatus = "";
            _errorMessage = "";

            _messageIdentifier = Guid.NewGuid().ToString();
            _uniqueDocumentId = Guid.NewGuid();
            _documentTypeId = Guid.Empty;

            _customProperties = new Dictionary<string, string>();
            _profileId = "";
            _peekDocumentResponseJson = String.Empty;
            _sendDocumentResponseJson = String.Empty;
            _serviceEndpoint = String.Empty;

            _networkKey = String.Empty;
            _networkType = null;
        }

        /// <summary>
        /// Object constructor.
        /// </summary>
        /// <param name="name">Document name.</param>
        /// <param name="documentTypeName">Document type name.</param>
        /// <param name="documentTypeId">Document type id.</param>
        /// <param name="documentNamespace">Document namespace.</param>
        /// <param name="documentSize">Document size.</param>
        /// <param name="destination">Message destination.</param>
        /// <param name="sender">Message sender.</param>
        /// <param name="destinationEndpointKey">Destination endpoint key.</param>
        /// <param name="senderEndpointKey">Sender endpoint key.</param>
        /// <param name="profileId"></param>
        /// <param name="documentId"></param>
        public RaspMetadata(string name, string documentTypeName, Guid documentTypeId, string documentNamespace,
                            ulong documentSize, string destination, string sender, string destinationEndpointKey,
                            string senderEndpointKey, string profileId, string documentId) {
            // The arguments are stored exactly as given, nulls included. TimeCreated uses the
            // local clock, and the other times keep their default.
            _name = name;

            _documentTypeName = documentTypeName;
            _documentTypeId = documentTypeId;
            _documentNamespace = documentNamespace;
            _documentSize = documentSize;

            _destination = destination;

            _sender = sender;

            _destinationEndpointKey = destinationEndpointKey;

            _senderEndpointKey = senderEndpointKey;

            _uniqueDocumentId = Guid.NewGuid();

            _timeCreated = DateTime.Now;
            _customProperties = new Dictionary<string, string>();
            _profileId = profileId;

            _documentId = documentId;

            _peekDocumentResponseJson = String.Empty;
            _sendDocumentResponseJson = String.Empty;
            _serviceEndpoint = String.Empty;

            _networkKey = String.Empty;
            _networkType = null;

            // GenerateMessageIdentifier raises MetadataChangedEvent, but no handler can be
            // attached yet, so inside the constructor it only assigns the identifier.
            GenerateMessageIdentifier();
        }

        [XmlElement]
        public String Name {
            get => this._name;
            // This is the pattern for the locked setters: handlers run inside the lock, so another
            // thread setting a locked property on this instance waits until those handlers return.
            set {
                lock (this.lockObject) {
                    this._name = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement]
        public String DocumentTypeName {
            get => this._documentTypeName;
            set {
                lock (this.lockObject) {
                    this._documentTypeName = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement]
        public Guid DocumentTypeId {
            get => this._documentTypeId;
            set {
                lock (this.lockObject) {
                    this._documentTypeId = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement]
        public String DocumentNamespace {
            get => this._documentNamespace;
            set {
                lock (this.lockObject) {
                    this._documentNamespace = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement]
        public ulong DocumentSize {
            // RaspMessageStore overwrites this with the size of the stored file after insertion.
            get => _documentSize;
            set {
                lock (this.lockObject) {
                    _documentSize = value;
                    FireMetadataChangedEvent();
                }
            }
        }


        [XmlElement]
        public String Sender {
            get => this._sender;
            set {
                lock (this.lockObject) {
                    this._sender = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement]
        public String SenderEndpointKey {
            get => this._senderEndpointKey;
            set {
                lock (this.lockObject) {
                    this._senderEndpointKey = value;
                    FireMetadataChangedEvent();
                }
            }
        }


        [XmlElement]
        public String Destination {
            get => this._destination;
            set {
                lock (this.lockObject) {
                    this._destination = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement]
        public String DestinationEndpointKey {
            get => this._destinationEndpointKey;
            set {
                lock (this.lockObject) {
                    this._destinationEndpointKey = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement]
        public String DestinationEndpointKeyType {
            get => this._destinationEndpointKeyType;
            set {
                lock (this.lockObject) {
                    this._destinationEndpointKeyType = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement]
        public String MessageStatus {
            get => this._messageStatus;
            set {
                //no locking because there's only ever one modify thread for the message status 
                this._messageStatus = value;
            }
        }

        [XmlElement]
        public String DocumentId {
            get => this._documentId;
            set {
                //no locking because there's only ever one modify thread for the _documentId 
                this._documentId = value;
            }
        }


        [XmlElement]
        public String ErrorMessage {
            get => this._errorMessage;
            set {
                lock (this.lockObject) {
                    this._errorMessage = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        /// <summary>
        /// Splits on newlines, drops blank and whitespace-only lines, keeps the first two and joins
        /// them with ". ". Example: "Send failed\n\nTimeout\nRetry\n" gives "Send failed. Timeout".
        /// </summary>
        public String ErrorMessageFormatted => String.Join(". ", ErrorMessage.Split('\n').Where(line => !String.IsNullOrWhiteSpace(line)).Take(2));

        [XmlElement]
        public Guid UniqueDocumentId {
            get => this._uniqueDocumentId;
            set {
                lock (this.lockObject) {
                    this._uniqueDocumentId = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement]
        public DateTime TimeCreated {
            get => this._timeCreated;
            set {
                lock (this.lockObject) {
                    this._timeCreated = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement]
        public DateTime TimeSend {
            get => this._timeSend;
            set {
                lock (this.lockObject) {
                    this._timeSend = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement]
        public DateTime TimeSendCompleted {
            get => this._timeSendCompleted;
            set {
                lock (this.lockObject) {
                    this._timeSendCompleted = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement]
        public DateTime TimeRecieved {
            get => this._timeRecieved;
            set {
                lock (this.lockObject) {
                    this._timeRecieved = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement("SignatureValidationProof")]
        public SignatureValidationProof XmlSignatureValidationProof {
            get => _signatureValidationProof;
            set {
                // Assigning through the XML property marks the proof completed via SetCompleted; a
                // null value is stored without that call. Neither proof setter locks or raises the
                // change event.
                _signatureValidationProof = value;
                _signatureValidationProof?.SetCompleted();
            }
        }


        [XmlIgnore]
        public ISignatureValidationProof SignatureValidationProof {
            get => _signatureValidationProof;
            // Casts to the concrete SignatureValidationProof, so any other implementation throws
            // InvalidCastException. This path never calls SetCompleted.
            set => _signatureValidationProof = (SignatureValidationProof)value;
        }

        /// <summary>
        /// Number of resends attempted
        /// </summary>
        [XmlElement]
        public uint ResendAttempts {
            get => _resendAttempts;
            // A plain assignment with no lock and no event; IncreaseResendAttemps and
            // ResetResendAttemps lock and notify instead.
            set => _resendAttempts = value;
        }

        [XmlElement]
        public String PeekDocumentResponseJson {
            get => this._peekDocumentResponseJson;
            set {
                lock (this.lockObject) {
                    this._peekDocumentResponseJson = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement]
        public String SendDocumentResponseJson {
            get => this._sendDocumentResponseJson;
            set {
                lock (this.lockObject) {
                    this._sendDocumentResponseJson = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        [XmlElement]
        public String ServiceEndpoint {
            get => this._serviceEndpoint;
            set {
                lock (this.lockObject) {
                    this._serviceEndpoint = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        public String NetworkKey {
            get => this._networkKey;
            set {
                lock (this.lockObject) {
                    this._networkKey = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        public NetworkType? NetworkType {
            get => this._networkType;
            set {
                lock (this.lockObject) {
                    this._networkType = value;
                    FireMetadataChangedEvent();
                }
            }
        }

        /// <summary>
        /// Identifier of the message.
        /// </summary>
        public string MessageIdentifier {
            get => this._messageIdentifier;
            // Assigning here raises no event, unlike GenerateMessageIdentifier.
            set => this._messageIdentifier = value;
        }

        /// <summary>
        /// Changes <see cref="MessageIdentifier"/> to a freshly generated Guid
        /// </summary>
        public void GenerateMessageIdentifier() {
            // Replaces the identifier with a new Guid in string form and notifies subscribers.
            this._messageIdentifier = Guid.NewGuid().ToString();
            FireMetadataChangedEvent();
        }

        /// <summary>
        /// Gets or sets the strings associated with the metadata that is convertible to XML.
        /// </summary>
        [XmlIgnore]
        public List<KeyValuePair<string, string>> CustomProperties {
            get {
                lock (this.lockObject) {
                    // Builds a new list under the lock, so callers can change or enumerate the
                    // result without affecting the stored properties.
                    var properties = new List<KeyValuePair<string, string>>();
                    properties.AddRange(_customProperties);
                    return properties;
                }
            }
            set {
                lock (this.lockObject) {
                    // The dictionary is cleared before the new pairs are added. A duplicate key
                    // makes Add throw ArgumentException partway through, leaving the earlier pairs
                    // stored and no event raised. A null list throws after the clear.
                    _customProperties.Clear();
                    foreach (var pair in value) {
                        _customProperties.Add(pair.Key, pair.Value);
                    }
                }

                // The event is raised after the lock is released.
                FireMetadataChangedEvent();
            }
        }

        /// <summary>
        /// The custom properties as XmlSerializer writes and reads them (KeyValuePair has no setters).
        /// </summary>
        [XmlElement("CustomProperties")]
        public RaspMetadataCustomProperty[] XmlCustomProperties {
            // The getter serializes a snapshot taken through CustomProperties. The setter treats a
            // null array as empty, so assigning null clears every custom property.
            get => CustomProperties.Select(pair => new RaspMetadataCustomProperty(pair.Key, pair.Value)).ToArray();
            set => CustomProperties = (value ?? new RaspMetadataCustomProperty[0]).Select(property => new KeyValuePair<string, string>(property.Key, property.Value)).ToList();
        }

        /// <summary>
        /// Add a new string property.
        /// </summary>        
        /// <param name="key">Property key.</param>
        /// <param name="value">Property value.</param>
        public void AddCustomProperty(string key, string value) {
            lock (this.lockObject) {
                // Dictionary.Add throws ArgumentException for a key that already exists, and the
                // event is then not raised; SetCustomPropertyValue overwrites instead.
                _customProperties.Add(key, value);
            }

            FireMetadataChangedEvent();
        }

        /// <summary>
        /// Remove a string property.
        /// </summary>
        /// <param name="key">Property key.</param>
        /// <returns>True if removed, false if not.</returns>
        public bool RemoveCustomProperty(string key) {
            bool propertyRemoved;

            lock (this.lockObject) {
                propertyRemoved = _customProperties.Remove(key);
            }

            // The event is raised whether or not the key existed.
            FireMetadataChangedEvent();
            return propertyRemoved;
        }

        /// <summary>
        /// Sets an existing string property.
        /// </summary>
        /// <param name="key">Property key.</param>
        /// <param name="value">Property value.</param>
        public void SetCustomPropertyValue(string key, string value) {
            lock (this.lockObject) {
                // The indexer adds the key when it is missing and overwrites it otherwise.
                _customProperties[key] = value;
            }

            FireMetadataChangedEvent();
        }

        /// <summary>
        /// Tries to get a string property.
        /// </summary>
        /// <param name="key">The property key.</param>
        /// <param name="value">The value.</param>
        /// <returns>True if the string property exists.</returns>
        public bool TryGetCustomPropertyValue(string key, out string value) {
            bool found;
            lock (this.lockObject) {
                found = _customProperties.TryGetValue(key, out value);
            }

            // MetadataChangedEvent is raised after every lookup, whether the key was found or not.
            FireMetadataChangedEvent();

            return found;
        }

        /// <summary>
        /// Writes the exception's inner exceptions to the errorMessage.
        /// </summary>
        /// <param name="ex"></param>
        public void SetErrorMessage(Exception ex) {
            // An AggregateException goes to the overload below; that overload is chosen at compile
            // time because aggregate is typed AggregateException.
            if (ex is AggregateException aggregate) {
                // if aggregate - we want to setErrormessage for each of them.
                SetErrorMessage(aggregate);
                return;
            }
            StringBuilder builder = new StringBuilder();

            ExceptionTransformer exceptionTransformer = new ExceptionTransformer();
            // Each message in the chain is appended with a trailing newline. Example: the chain
            // "Send failed", "Timeout" gives "Send failed\nTimeout\n", which ErrorMessageFormatted
            // shows as "Send failed. Timeout".
            foreach (string message in exceptionTransformer.TransformExceptionChain(ex)) {
                builder.Append(message);
                builder.Append("\n");
            }

            // Written straight to the field, with no lock and no MetadataChangedEvent, unlike the
            // ErrorMessage setter.
            this._errorMessage = builder.ToString();
        }

        /// <summary>
        /// Sets the ErrorMessage of the metadata
        /// </summary>
        /// <param name="outerException">An aggregateException</param>
        public void SetErrorMessage(AggregateException outerException) {
            // A single inner exception is unwrapped and formatted as a plain exception, recursing
            // again if it is itself an aggregate.
            if (outerException.InnerExceptions.Count == 1) {
                SetErrorMessage(outerException.InnerExceptions[0]);
                return;
            }

            var transformer = new ExceptionTransformer();

            // With several inner exceptions, each one becomes a block and the blocks are joined
            // with "\n \n"; zero inner exceptions give an empty string.
            this._errorMessage = string.Join("\n \n", outerException.InnerExceptions.Select(innerException => {
                List<String> lines = new List<String>();

                if (innerException is PrepareException prepareException) {
                    // A PrepareException block starts with a network label line; that line's own
                    // "\n" plus the join below leaves an empty line after it.
                    lines.Add("NETVÆRK: " + prepareException.Network.Label + "\n");
                }

                foreach (string message in transformer.TransformExceptionChain(innerException)) {
                    // Only consecutive repeats are dropped, so the chain A, A, B becomes "A\nB",
                    // while A, B, A keeps all three. Example: inner chains (A, A, B) and (C)
                    // produce "A\nB\n \nC".
                    if (lines.LastOrDefault() != message) {
                        lines.Add(message);
                    }
                }

                return string.Join("\n", lines);
            }));
        }

        /// <summary>
        /// Clears the "ErrorMessage"
        /// </summary>
        public void ClearErrorMessage() {
            // No lock and no event, the same as SetErrorMessage.
            this._errorMessage = "";
        }

        /// <summary>
        /// Sets the metadata's message status.
        /// </summary>
        /// <param name="value">The message status.</param>
        public void SetMessageStatus(string value) {
            // Locks and raises the event, unlike the MessageStatus setter.
            lock (this.lockObject) {
                this._messageStatus = value;
            }

            FireMetadataChangedEvent();
        }

        /// <summary>
        /// Increases the <see cref="ResendAttempts"/> value
        /// </summary>
        public void IncreaseResendAttemps() {
            lock (this.lockObject) {
                // In C#'s default unchecked context, incrementing past uint.MaxValue wraps to 0.
                this._resendAttempts++;
            }

            FireMetadataChangedEvent();
        }


        /// <summary>
        /// Resets the <see cref="ResendAttempts"/> value
        /// </summary>
        public void ResetResendAttemps() {
            // Sets the count to 0 and notifies subscribers even when it was already 0.
            lock (this.lockObject) {
                this._resendAttempts = 0;
            }

            FireMetadataChangedEvent();
        }

        /// <summary>
        /// Fires the metadata changed event.
        /// </summary>
        public void FireMetadataChangedEvent() {
            // With no subscribers this does nothing; an exception thrown by a handler propagates
            // to the caller of the setter or method that raised the event.
            MetadataChangedEvent?.Invoke(this);
        }

        /// <summary>
        /// Creates metadata for a document of unknown type.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="documentSize"></param>
        /// <returns></returns>
        public static RaspMetadata CreateUnkownDocumentTypeRaspMetadata(String name, ulong documentSize) {
            // Every text field except the name is set to a fixed placeholder literal and the type
            // id is Guid.Empty. The constructor still stamps TimeCreated and a new
            // MessageIdentifier.
            return new RaspMetadata(name, "unknown", Guid.Empty, "ukendt", documentSize, "ukendt", "ukendt", "ukendt", "ukendt", "ukendt", "ukendt");
        }
        
        
        public GatewaySendDocumentResult GetGatewayResult() {
            // Parses SendDocumentResponseJson again on every call. Blank JSON or any
            // deserialization exception yields null, so callers cannot tell a missing response
            // from an unreadable one.
            if (String.IsNullOrWhiteSpace(SendDocumentResponseJson)) { return null; }
            try {
                return JsonConvert.DeserializeObject<GatewaySendDocumentResult>(SendDocumentResponseJson);
            }
            catch (Exception) {
                return null;
            }
        }

        public String GetPublicId() {
            // Returns null when there is no parsed result or its PublicId is null, empty or
            // whitespace; otherwise returns the id unchanged.
            var publicId = GetGatewayResult()?.PublicId;
            if (publicId == null ||String.IsNullOrWhiteSpace(publicId)) { return null; }

            return publicId;
        }

    }
}
