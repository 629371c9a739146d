/*
 * Sends one outgoing message on its own worker thread and retries when the failure allows it. The
 * worker prepares the message against the first sub-network that accepts it, then sends it. On a
 * retryable failure it waits with a doubling interval and tries again, until a resend count or an
 * overall timeout is exceeded. For RASP_LOCAL, preparation validates the XML, finds the document
 * type, looks up the receiver in UDDI, and fetches and revocation-checks the receiver's
 * certificate from LDAP; for GATEWAY_SERVICE, preparation is a gateway peek and sending is a
 * gateway send. Every state change goes through ChangeState, which writes a status text into the
 * shared metadata and raises StateChange, while static locks cap concurrent workers at two and
 * serialise RASP calls.
 */
namespace dk.gov.oiosi.client.Dispatching
{
    using dk.zenlalin.edelivery;
    using dk.gov.oiosi.client.configuration;
    using dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem;
    using dk.gov.oiosi.client.MessageStore.RASP;
    using dk.gov.oiosi.common;
    using dk.gov.oiosi.communication;
    using dk.gov.oiosi.communication.configuration;
    using dk.gov.oiosi.exception;
    using dk.gov.oiosi.@extension.wcf.EmailTransport;
    using dk.gov.oiosi.@extension.wcf.Interceptor.Validation.Schema;
    using dk.gov.oiosi.@extension.wcf.Interceptor.Validation.Schematron;
    using dk.gov.oiosi.addressing;
    using System;
    using System.Diagnostics;
    using dk.zenlalin.common;
    using dk.gov.oiosi.configuration;
    using dk.gov.oiosi.raspProfile;
    using dk.gov.oiosi.raspProfile.communication;
    using dk.gov.oiosi.security;
    using dk.gov.oiosi.security.lookup;
    using dk.gov.oiosi.security.ldap;
    using dk.gov.oiosi.security.oces;
    using dk.gov.oiosi.security.revocation;
    using dk.gov.oiosi.uddi;
    using System.Security.Cryptography.X509Certificates;
    using System.Collections.Generic;
    using dk.gov.oiosi.xml.documentType;
    using dk.gov.oiosi.xml.xpath;
    using System.ServiceModel;
    using System.Linq;
    using Newtonsoft.Json;
    using System.Xml;
    using System.Threading;

    /// <summary>
    /// Callers construct it, subscribe to StateChange, call Start once to launch the worker thread,
    /// and may later call Hibernate, Stop or Abort from another thread while the worker runs.
    /// </summary>
    public class SendingProcess : ISendingProcess
    {
        /// <summary>
        /// Message metadata whose Data receives the error text, status text, network key, network
        /// type, resend count and send results; its Id also names the worker thread and is passed
        /// to the RASP request.
        /// </summary>
        private readonly IFileSystemMetadata<RaspMetadata> metadata;
        private readonly OiosiMessage raspMessage;

        /// <summary>
        /// Static, so only one RASP_LOCAL GetResponse call runs at a time across all instances; the
        /// hibernation check in SendRequest_RASP_LOCAL is made while holding it.
        /// </summary>
        private static readonly object sendLock = new object();


        /// <summary>
        /// Guards the static count of worker threads inside the send loop; DoSendingProcess polls
        /// until the count is below MAX_CONCURRENT_SENDERS and gives its slot back in its finally
        /// block.
        /// </summary>
        private static readonly object concurrentSendersCountLock = new object();
        private static volatile int concurrentSendersCount = 0;

        /// <summary>
        /// Sub-network that Prepare last succeeded with; SendRequest branches on its NetworkType,
        /// and it is reused on resend rounds because Prepare does no work while resendAble is true.
        /// </summary>
        private Network preparedNetwork;
        private readonly SendingProcessConfiguration sendingConfig;
        /// <summary>
        /// Holds the current and previous state, the start time used by CheckTimespan and the
        /// current resend interval; the constructor loads it from the metadata.
        /// </summary>
        private readonly SendingProcessSendState sendState;
        /// <summary>
        /// Set by Hibernate; checked between the loop steps, inside sendLock and once a second
        /// while waiting for a resend, so the worker stops at the next of these points.
        /// </summary>
        private bool askedToTerminate;

        private OcesX509Certificate clientCertificate;
        /// <summary>
        /// Set by SendRequest, true only after a timeout, endpoint-not-found or server-too-busy
        /// failure. Send returns it to keep the loop going, PrepareResend waits only when it is
        /// true, and Prepare skips re-preparation while it is true.
        /// </summary>
        private bool resendAble;
        /// <summary>
        /// Created lazily by GetLookupParameters or GetCertificatesAndMailConfig and handed to the
        /// RASP Request.
        /// </summary>
        private SendPolicy sendPolicy;
        /// <summary>
        /// Current RASP request; CloseConnection and Abort abort it when it is set, which is how
        /// Stop and Hibernate interrupt a send.
        /// </summary>
        private IRaspRequest serverRequest;
        private Response serverResponse;
        private Thread workerThread;
        private OcesX509Certificate endpointCertificate;

        /// <summary>
        /// Created in the constructor only when the current network is RASP_LOCAL; otherwise they
        /// stay null, and the UDDI and LDAP steps throw ArgumentNullException.
        /// </summary>
        private readonly ICertificateLookup ldapClient;
        private readonly IRevocationLookup revocationClient;
        private readonly IUddiLookupClient uddiClient;
        /// <summary>
        /// Endpoint chosen by PerformUddiLookup; it supplies the target URI and the certificate
        /// subject for the LDAP lookup.
        /// </summary>
        private UddiLookupResponse uddiResponse;
        
        /// <summary>
        /// Limit shared by all instances on worker threads running the send loop at once; any
        /// further thread polls every 100 ms until a slot frees up.
        /// </summary>
        const int MAX_CONCURRENT_SENDERS = 2;

        /// <summary>
        /// Result of the last gateway peek; SendRequest takes its network key for the gateway send,
        /// so a gateway send needs a peek in the same process first.
        /// </summary>
        private GatewayPeekDocumentResult _gatewayPeekDocumentResult;
                                       
        /// <summary>
        /// Throws ArgumentNullException for a null handler, config or message. metadata is
        /// dereferenced at once to clear its error message, so it must not be null either. The send
        /// state is then filled from the stored metadata.
        /// </summary>
        public SendingProcess(SendingProcessConfiguration config, IFileSystemMetadata<RaspMetadata> metadata,
            OiosiMessage raspMessage, NagScreenEncounteredHandler nagScreenEncounteredHandler)
        {
            NagScreenEncountered += nagScreenEncounteredHandler ?? throw new ArgumentNullException(nameof(nagScreenEncounteredHandler));
            this.sendingConfig = config ?? throw new ArgumentNullException(nameof(config));
            this.metadata = metadata;
            this.metadata.Data.ClearErrorMessage();
            this.raspMessage = raspMessage ?? throw new ArgumentNullException(nameof(raspMessage));

            this.sendState = new SendingProcessSendState();
            if (this.metadata != null)
            {
                this.sendState.FromRaspMetadata(this.metadata.Data);       
            }
            // Zero means no interval was stored; it starts at the configured initial value, and
            // WaitForResend doubles it from there.
            if (this.sendState.CurrentIntervalInSeconds == 0)
            {
                this.sendState.CurrentIntervalInSeconds =
                    this.sendingConfig.ResendingIntervalInitialInSeconds;
            }

            // The lookup clients are needed only by RASP_LOCAL preparation; the fields are still
            // null here, so each client is created exactly once.
            if(NetworkHelper.CurrentNetwork.NetworkType == NetworkType.RASP_LOCAL)
            {
                var uddiLookupClientFactory = new RegistryLookupClientFactory();
                var ldapLookupClientFactory = new LdapLookupFactory();
                var revocationLookupClientFactory = new RevocationLookupFactory();
                if (this.uddiClient == null) this.uddiClient = uddiLookupClientFactory.CreateUddiLookupClient();
                if (this.ldapClient == null) this.ldapClient = ldapLookupClientFactory.CreateLdapLookupClient();
                if (this.revocationClient == null) this.revocationClient = revocationLookupClientFactory.CreateRevocationLookupClient();
            }
        }

        public IFileSystemMetadata<RaspMetadata> Metadata
        {
            get { return this.metadata; }
        }

        /// <summary>
        /// Checks the overall timeout and the resend limit, then runs DoSendingProcess on a named
        /// worker thread. The if covers the whole try statement, so a Hibernated process skips both
        /// checks. When a limit is exceeded, the error is stored and the state becomes Returned
        /// without a thread being started.
        /// </summary>
        public void Start()
        {
            if(this.sendState.State != SendingProcessState.Hibernated) 
            try
            {
                this.CheckTimespan();
                this.CheckNoOfResends();
            }
            catch (SendingProcessHandlerRetryExceededException ex)
            {
                this.metadata.Data.SetErrorMessage(ex);

                this.State_Returned();
                return;
            }
            catch (SendingProcessHandlerTimedOutException ex)
            {
                this.metadata.Data.SetErrorMessage(ex);

                this.State_Returned();
                return;
            }

            // workerThread is assigned only here, so a second Start call does not launch another
            // worker.
            if (this.workerThread == null)
            {
                this.workerThread = new Thread(this.DoSendingProcess)
                {
                    Name = "Sending Process " + this.metadata.Id
                };
                this.workerThread.Start();
            }
        }

        /// <summary>
        /// Only aborts the in-flight RASP request; it neither sets askedToTerminate nor changes the
        /// state, so the worker continues and handles the outcome through its normal error paths.
        /// </summary>
        public void Stop()
        {
            this.CloseConnection();
        }

        /// <summary>
        /// Hibernating is set before the flag and the abort so that the check under sendLock and
        /// the catch in Send see it; DoSendingProcess's finally later turns Hibernating into
        /// Hibernated.
        /// </summary>
        public void Hibernate()
        {
            this.State_Hibernating();
            this.askedToTerminate = true;
            this.CloseConnection();
        }

        /// <summary>
        /// Aborts the in-flight request first, then the worker thread itself.
        /// </summary>
        public void Abort()
        {
            if (this.serverRequest != null)
            {
                this.serverRequest.Abort();
            }
            if (this.workerThread != null)
            {
                this.workerThread.Abort();
            }
        }

        public SendingProcessConfiguration Configuration
        {
            get { return this.sendingConfig; }
        }

        /// <summary>
        /// Raised by ChangeState with the new state, the old state and this process, and only when
        /// the state actually changes.
        /// </summary>
        public event OnSendingProcessStateChanged StateChange;

        /// <summary>
        /// Raised from Prepare when a gateway peek returns a nag screen; the constructor subscribes
        /// the required handler, so the invocation there has a target.
        /// </summary>
        public event NagScreenEncounteredHandler NagScreenEncountered;

        #region SendingProcess-Handler

        private void ExtractSendParams(SendPolicy policy, EmailTransportUserConfig emailTransportUserConfig)
        {
        }

        /// <summary>
        /// InnerText joins only text nodes, so a document whose elements are all empty is rejected
        /// just like a null one.
        /// </summary>
        private void ValidateRequest(XmlDocument xmlMessage)
        {
            if (xmlMessage == null || string.IsNullOrEmpty(xmlMessage.InnerText))
                throw new SendingProcessHandlerEmptyDocumentException("E-REF04001");
        }

        /// <summary>
        /// Builds the UDDI query from the message: the receiver key read by the document type's
        /// endpoint XPath, the service contract tModel from configuration and, if a profile XPath
        /// is configured, the profile tModel. Only OIOSI v1 HTTP endpoints are requested. A service
        /// contract id that cannot be parsed becomes ServiceContractTModelMissingException.
        /// </summary>
        private LookupParameters GetLookupParameters(OiosiMessage message, DocumentTypeConfig docTypeConfig)
        {
            string endpointKeyTypeCode = Utilities.GetEndpointKeyTypeCode(message, docTypeConfig);

            Identifier endpointKey = Utilities.GetEndpointKeyByXpath(message.MessageXml, docTypeConfig.EndpointType.Key.XPath, docTypeConfig.Namespaces, endpointKeyTypeCode);
            UddiId profileTModelId = GetProfileTModelId(message, docTypeConfig);
            UddiId serviceContractTModelId;
            try
            {
                serviceContractTModelId = IdentifierUtility.GetUddiIDFromString(docTypeConfig.ServiceContractTModel);
            }
            catch(Exception e)
            {
                throw new ServiceContractTModelMissingException(e, "E-REF04002");
            }

            LookupParameters msgParams;
            if (profileTModelId != null)
                msgParams = new LookupParameters(endpointKey, serviceContractTModelId,
                                                 new List<UddiId> {profileTModelId},
                                                 new List<EndpointAddressTypeCode>
                                                 {EndpointAddressTypeCode.OIOSI_V1_HTTP});
            else
                msgParams = new LookupParameters(endpointKey, serviceContractTModelId,
                                                 new List<EndpointAddressTypeCode>
                                                 {EndpointAddressTypeCode.OIOSI_V1_HTTP});

            // Side effect: makes sure sendPolicy exists before the RASP request is built.
            if (sendPolicy==null)
                sendPolicy = new SendPolicy();

            return msgParams ?? throw new System.NullReferenceException("msgParams");
        }
        
        /// <summary>
        /// Returns null when no profile XPath is configured (a null object, or a null or empty
        /// expression), and the lookup then has no profile filter. Otherwise the XPath must match
        /// exactly one element with a non-empty value, and that value must name a profile in
        /// ProfileMappingCollectionConfig; the mapped TModelGuid becomes the result. Each failure
        /// has its own exception type.
        /// </summary>
        private UddiId GetProfileTModelId(OiosiMessage message, DocumentTypeConfig docTypeConfig)
        {
            if (docTypeConfig.ProfileIdXPath == null) return null;
            if (docTypeConfig.ProfileIdXPath.XPath == null) return null;

            if (docTypeConfig.ProfileIdXPath.XPath.Equals("")) return null;
 
            string profile;
            try
            {
                profile = DocumentXPathResolver.GetElementValueByXPathNavigator(message.MessageXml,
                                                                                docTypeConfig.ProfileIdXPath.XPath,
                                                                                docTypeConfig.Namespaces);
            }
            catch (NoXPathResultsException e)
            {
                throw new NoDocumentProfileException(e, "E-REF04003");
            }
            catch (TooManyXpathResultsException e)
            {
                throw new AmbiguousDocumentProfileException(e, "E-REF04004");
            }
            if (profile.Equals(""))
                throw new EmptyDocumentProfileException(null, "E-REF04005");

            var transactionMappingCollection = ConfigurationHandler.GetConfigurationSection<ProfileMappingCollectionConfig>();
            if (transactionMappingCollection.ContainsProfileMappingByName(profile))
            {
                return IdentifierUtility.GetUddiIDFromString(transactionMappingCollection.GetMapping(profile).TModelGuid);
            }
            else
            {
                throw new DocumentProfileMappingNotFoundException(profile, "E-REF04006");
            }
        }

        /// <summary>
        /// Picks one receiver endpoint from the UDDI results. One valid entry is used as is. Among
        /// several, two entries with the same address type code are rejected as ambiguous;
        /// otherwise the OIOSI_V1_HTTP entry wins, with the first entry as fallback. The chosen
        /// entry must have a certificate subject and an HTTP endpoint address. Lookup errors are
        /// wrapped in FailedToLookupReceiverOnUddiException.
        /// </summary>
        private UddiLookupResponse PerformUddiLookup(LookupParameters lookupParameters, OiosiMessage message, DocumentTypeConfig docTypeConfig)
        {
            if(this.uddiClient == null)
            {
                throw new System.ArgumentNullException(nameof(this.uddiClient));
            }

            if (lookupParameters == null)
                throw new NullArgumentException("The argument 'lookupParameters' is null", "E-REF04007");
                        
            List<UddiLookupResponse> uddiResponses;
            try
            {
                uddiResponses = uddiClient.Lookup(lookupParameters);
            }
            catch (Exception e)
            {
                throw new FailedToLookupReceiverOnUddiException(e, "E-REF04008");
            }
            if (uddiResponses == null)
            {
                throw new SendingProcessHandlerEndpointNotFoundException(message, docTypeConfig, "E-REF04009");
            }

            // Both bounds are inclusive and compared with local time. For example, an entry
            // activated yesterday that expires tomorrow is kept, and one that expired an hour ago
            // is dropped.
            List<UddiLookupResponse> validUddiRespones = uddiResponses.Where(uddiLookupRes => 
                uddiLookupRes.ActivationDate <= DateTime.Now && DateTime.Now <= uddiLookupRes.ExpirationDate
            ).ToList();

            UddiLookupResponse certificateResponse;

            if (validUddiRespones.Count == 0)
            {
                throw new SendingProcessHandlerEndpointNotFoundException(message, docTypeConfig, "E-REF04009");
            }

            if (validUddiRespones.Count == 1)
            {
                certificateResponse = validUddiRespones[0];
            }
            else
            {
                // Keyed by address type code to detect duplicates. Two valid OIOSI_V1_HTTP entries
                // throw; one OIOSI_V1_HTTP entry plus one entry with another code selects the
                // OIOSI_V1_HTTP one.
                var endpointAddressTypeCodes = new Dictionary<EndpointAddressTypeCode, UddiLookupResponse>();
                foreach (var uddiLookupResponse in validUddiRespones)
                {
                    if(endpointAddressTypeCodes.ContainsKey(uddiLookupResponse.EndpointAddress.EndpointAddressTypeCode))
                    {
                        throw new SendingProcessHandlerMultiEndpointFoundException(message, docTypeConfig, "E-REF04010");
                    }
                    endpointAddressTypeCodes.Add(uddiLookupResponse.EndpointAddress.EndpointAddressTypeCode, uddiLookupResponse);
                }

                if(endpointAddressTypeCodes.ContainsKey(EndpointAddressTypeCode.OIOSI_V1_HTTP))
                {
                    certificateResponse = endpointAddressTypeCodes[EndpointAddressTypeCode.OIOSI_V1_HTTP];
                }
                else
                {
                    // Reached only when no valid entry has the OIOSI_V1_HTTP code; the type check
                    // below then decides whether this entry's address is usable.
                    certificateResponse = validUddiRespones[0];
                }
            }

            if (certificateResponse.CertificateSubjectSerialNumber == null)
            {
                throw new SendingProcessHandlerNoCertificateSubjectFoundException("E-REF04011");
            }

            if (certificateResponse.EndpointAddress == null)
            {
                throw new SendingProcessHandlerUnknownEndpointAddressTypeException("E-REF04012");
            }
            if (certificateResponse.EndpointAddress.GetType() != typeof(EndpointAddressHttp))
            {
                throw new SendingProcessHandlerUnknownEndpointAddressTypeException("E-REF04013");
            }

            return certificateResponse;
        }

        /// <summary>
        /// Loads the sender certificate from the store named in the EmailTransportUserConfig
        /// section; when the loader returns null, clientCertificate keeps its previous value.
        /// </summary>
        private void GetCertificatesAndMailConfig()
        {
            var emailTransportUserConfig = ConfigurationHandlerClient.GetConfigurationSection<EmailTransportUserConfig>();

            var certificateStoreInformation = emailTransportUserConfig.SendCertificate;
            var certificateLoader = new CertificateLoader();

            X509Certificate2 certificate = certificateLoader.GetCertificateFromCertificateStoreInformation(certificateStoreInformation);

            if (certificate != null)
                this.clientCertificate = new OcesX509Certificate(certificate);

            if (sendPolicy == null)
                sendPolicy = new SendPolicy();

            ExtractSendParams(sendPolicy, emailTransportUserConfig);
        }


        /// <summary>
        /// Fetches the receiver certificate from LDAP by subject and accepts it only when the
        /// revocation check reports CheckOk; any other status throws CertificateRevokedException,
        /// whatever the reason for it.
        /// </summary>
        private OcesX509Certificate GetEndpointCertificateFromLdap(CertificateSubject certificateSubject)
        {
            if(this.ldapClient == null)
            {
                throw new System.ArgumentNullException(nameof(this.ldapClient));
            }

            OcesX509Certificate ldapCertificate;
            try
            {
                ldapCertificate = new OcesX509Certificate(ldapClient.GetCertificate(certificateSubject));
            }
            catch (Exception ex)
            {
                throw new FailedToFindEndpointCertificate(certificateSubject, ex, "E-REF04014");
            }

            RevocationCheckInfo revocationCheckInfo = ldapCertificate.CheckRevocationStatus(this.revocationClient);
            if (revocationCheckInfo.RevocationCheckStatus != RevocationCheckStatus.CheckOk)
            {
                throw new CertificateRevokedException(certificateSubject, "E-REF04015");
            }

            return ldapCertificate;
        }

        /// <summary>
        /// The order is required. The document type drives the lookup parameters, and the UDDI
        /// response gives the certificate subject for LDAP. Both certificates must be in their
        /// fields before SendRequest_RASP_LOCAL builds credentials from them, since results go into
        /// fields rather than being returned.
        /// </summary>
        private void PrepareRequest()
        {
            ValidateRequest(this.raspMessage.MessageXml);

            var documentTypeConfigSearcher = new DocumentTypeConfigSearcher();
            DocumentTypeConfig docTypeConfig = documentTypeConfigSearcher.FindUniqueDocumentType(raspMessage.MessageXml);

            LookupParameters lookupParameters = this.GetLookupParameters(raspMessage, docTypeConfig);

            this.uddiResponse = this.PerformUddiLookup(lookupParameters, raspMessage, docTypeConfig);

            GetCertificatesAndMailConfig();
            this.endpointCertificate = GetEndpointCertificateFromLdap(this.uddiResponse.CertificateSubjectSerialNumber);

        }

        /// <summary>
        /// Sends the message to the looked-up endpoint with credentials built from the client and
        /// endpoint certificates, then stores the response's SignatureValidationProof in the
        /// metadata.
        /// </summary>
        private void SendRequest_RASP_LOCAL()
        {
            if (this.preparedNetwork?.NetworkType != NetworkType.RASP_LOCAL)
                throw new ArgumentOutOfRangeException(nameof(this.preparedNetwork), this.preparedNetwork?.NetworkType, "preparedNetwork must be a RASP_LOCAL network");

            if (this.uddiResponse == null)
            {
                throw new System.ArgumentNullException(nameof(this.uddiResponse));
            }
            var credentials = new dk.gov.oiosi.communication.Credentials(this.clientCertificate, this.endpointCertificate);
            // Recorded before the request, so the metadata names the network even if the send then
            // fails.
            this.metadata.Data.NetworkKey = this.preparedNetwork.Key;
            this.metadata.Data.NetworkType = NetworkType.RASP_LOCAL;
            this.serverRequest = new RaspRequest(new Request(this.uddiResponse.EndpointAddress.GetAsUri(), credentials, sendPolicy));
            // Hibernate does not take this lock. A process that is already hibernating when it
            // gets here throws SendingProcessHandlerClosingException instead of sending; one
            // already inside GetResponse is interrupted only through CloseConnection.
            lock (sendLock)
            {
                if (this.sendState.State == SendingProcessState.Hibernating || askedToTerminate)
                    throw new SendingProcessHandlerClosingException("E-REF04016");

                this.serverRequest.GetResponse(raspMessage, Metadata.Id.ToString(), out this.serverResponse);
            }
            try
            {
                // GetProperty throws KeyNotFoundException when the proof is missing. The resulting
                // SignatureValidationProofWasNotGeneratedException reaches the generic catch in
                // SendRequest and is not retried.
                this.metadata.Data.SignatureValidationProof = this.serverResponse.GetProperty<SignatureValidationProof>();
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                throw new SignatureValidationProofWasNotGeneratedException("E-REF04017");
            }
        }

        /// <summary>
        /// Dispatches on the prepared network's type and classifies failures: timeouts,
        /// endpoint-not-found and server-too-busy set resendAble so the loop retries, while schema,
        /// Schematron and all other failures do not. Each failure is rethrown as a new exception
        /// with its own code, which Send stores in the metadata.
        /// </summary>
        private void SendRequest()
        {
            if (this.preparedNetwork == null)
                throw new ArgumentNullException(nameof(this.preparedNetwork));

            try
            {
                // Reset first, so a failure caught by a handler that leaves the flag alone, such
                // as the closing exception, is not retried.
                resendAble = false;

                switch(this.preparedNetwork.NetworkType)
                {
                    case NetworkType.RASP_LOCAL:
                        SendRequest_RASP_LOCAL();
                        break;

                    case NetworkType.GATEWAY_SERVICE:
                        // The gateway send needs the network key returned by the earlier peek;
                        // without it the generic catch below reports a failure that is not retried.
                        if (this._gatewayPeekDocumentResult?.Network == null)
                            throw new ArgumentNullException(null, "Network");

                        // Posts the raw XML with the document id and the peek's network key to the
                        // prepared network's base URL; the exchange is written to a log file
                        // before the outcome is checked.
                        GatewaySendDocumentResult result = GatewayClient.SendDocument(new GatewaySendDocumentRequest(this.preparedNetwork.BaseURL ?? throw new ArgumentNullException(null, "BaseURL"), raspMessage.MessageXml.OuterXml, this.metadata.Data.DocumentId, this._gatewayPeekDocumentResult.Network.NetworkKey));
                        ZenlalinLogger.WriteFile("sendingprocess-sendrequest-gateway", new[]
                        {
                            "preparedNetwork: " + JsonConvert.SerializeObject(this.preparedNetwork, Newtonsoft.Json.Formatting.Indented),
                            "Document: " + raspMessage.MessageXml.OuterXml,
                            "Result: " + JsonConvert.SerializeObject(result, Newtonsoft.Json.Formatting.Indented)
                        });
                        // A rejected send becomes a plain Exception whose multi-line text holds
                        // the localized message, the HTTP status, the technical status and the
                        // extra data; the generic catch wraps it and marks it not resendable.
                        if (!result.HasBeenSent)
                        {
                            throw new Exception(string.Join("\n", new object[]
                            {
                                "Fejl:",
                                result.LocalizedResponseMessage,
                                " ",
                                "Tekniske detaljer:",
                                string.Format("HTTP {0}", result.StatusCode),
                                result.TechnicalStatus,
                                " ",
                                "Teknisk information:",
                                JsonConvert.SerializeObject(result.Extra)
                            }));
                        }
                        // On success, the gateway message becomes the status, the serialized
                        // result goes through the error-message field, and the full result is kept
                        // as JSON.
                        this.metadata.Data.SetMessageStatus(result.LocalizedResponseMessage);
                        this.metadata.Data.SetErrorMessage(new Exception(GatewayClient.SerializeSendResult(result)));
                        this.metadata.Data.SendDocumentResponseJson = JsonConvert.SerializeObject(result);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(this.preparedNetwork.NetworkType), this.preparedNetwork.NetworkType, "Unmapped prepared NetworkType for current network");
                }
            }
            catch (TimeoutException ex)
            {
                resendAble = true;
                throw new SendingProcessHandlerRequestFailedException(ex, "E-REF04018");
            }
            catch (System.ServiceModel.EndpointNotFoundException ex)
            {
                resendAble = true;
                throw new SendingProcessHandlerRequestFailedException(ex, "E-REF04018");
            }
            catch (ServerTooBusyException ex)
            {
                resendAble = true;
                throw new SendingProcessHandlerRequestFailedException(ex, "E-REF04018");
            }
            catch (SchemaValidateDocumentFailedException ex)
            {
                resendAble = false;
                throw new SchemaValidateDocumentFailedException(ex, "E-REF04019");
            }
            catch (SchematronValidateDocumentFailedException ex)
            {
                resendAble = false;
                throw new SchematronValidateDocumentFailedException(ex, "E-REF04020");
            }
            catch (SendingProcessHandlerClosingException)
            {
                // Rethrown as a fresh closing exception without touching resendAble, which the
                // reset above left false.
                throw new SendingProcessHandlerClosingException("E-REF04016");
            }
            catch (Exception ex)
            {
                resendAble = false;
                throw new SendingProcessHandlerRequestFailedException(ex, "E-REF04018");
            }
        }

        /// <summary>
        /// Throws once the stored count exceeds MaxResendCount. With a maximum of 3, counts 1 to 3
        /// pass and the increase to 4 throws, so the message is sent at most four times.
        /// </summary>
        private void CheckNoOfResends()
        {
            if (this.metadata.Data.ResendAttempts > this.sendingConfig.MaxResendCount)
            {
                throw new SendingProcessHandlerRetryExceededException(this.sendingConfig.MaxResendCount, "E-REF04021");
            }
        }

        /// <summary>
        /// The count is raised before the check, so the metadata keeps the exceeding value.
        /// </summary>
        private void IncreaseResendCount()
        {
            this.metadata.Data.IncreaseResendAttemps();
            this.CheckNoOfResends();
        }

        /// <summary>
        /// Measures from the send state's StartTime, not from the last attempt; with a 48-hour
        /// Timeout, the check fails on any call made more than 48 hours after that start.
        /// </summary>
        private void CheckTimespan()
        {
            if(DateTime.Now - this.sendState.StartTime > this.sendingConfig.Timeout)
            {
                throw new SendingProcessHandlerTimedOutException(System.Convert.ToString(this.sendingConfig.Timeout.TotalHours), "E-REF04022");
            }
        }

        /// <summary>
        /// Waits the current interval and doubles it for the next round, capped at
        /// MaxResendingIntervalInSeconds. With an initial 60 s and a cap of 300 s, the waits are
        /// 60, 120, 240, 300, 300 seconds. The wait is polled once a second so Hibernate can cut it
        /// short.
        /// </summary>
        private void WaitForResend()
        {
            DateTime waitStartTime = DateTime.Now;
            TimeSpan maxWaitTime = new TimeSpan(0, 0, this.sendState.CurrentIntervalInSeconds);
            this.sendState.CurrentIntervalInSeconds = 2 * this.sendState.CurrentIntervalInSeconds;

            if (this.sendState.CurrentIntervalInSeconds > this.sendingConfig.MaxResendingIntervalInSeconds)
            {
                this.sendState.CurrentIntervalInSeconds = this.sendingConfig.MaxResendingIntervalInSeconds;
            }

            while (true)
            {
                // The sleep comes before the first check, so even a terminated process waits at
                // least one second.
                Thread.Sleep(1000);

                TimeSpan elapsedTime = DateTime.Now - waitStartTime;
                if (!this.askedToTerminate && elapsedTime < maxWaitTime)
                {
                    continue;
                }

                break;
            }

            // Skipped on termination, so a hibernating process is not failed with a timeout.
            if (!this.askedToTerminate)
            {
                this.CheckTimespan();
            }
        }

        /// <summary>
        /// Worker thread body. It first takes one of the limited sender slots, then repeats
        /// prepare, send and resend-wait until a step returns false or termination is requested. An
        /// escaping exception is stored and sets SendFailed. The finally block gives back the slot,
        /// turns Hibernating into Hibernated, and turns any state other than Completed or
        /// Hibernated into Returned.
        /// </summary>
        private void DoSendingProcess()
        {
            var limitedSender = false;
            try
            {
                while (true)
                {
                    // The test and the increment share one lock, so two threads cannot both take
                    // the last slot; waiting threads are served in no particular order.
                    lock (concurrentSendersCountLock)
                    {
                        if (concurrentSendersCount < MAX_CONCURRENT_SENDERS)
                        {
                            Interlocked.Increment(ref concurrentSendersCount);
                            limitedSender = true;
                            break;
                        }
                    }
                    Thread.Sleep(100);
                }
                
                // A successful Send returns true, but PrepareResend then returns false because
                // resendAble stayed false, and that ends the loop.
                while (true)
                {
                    if (this.askedToTerminate) break;
                    if (!this.Prepare()) break;
                    if (this.askedToTerminate) break;
                    if (!this.Send()) break;
                    if (!this.PrepareResend()) break;
                }
                
            }
            catch (Exception e)
            {
                this.metadata.Data.SetErrorMessage(e);
                this.ChangeState(SendingProcessState.SendFailed);
            }
            finally
            {
                // Only a thread that actually took a slot gives one back, so a thread that failed
                // while still waiting leaves the count unchanged.
                if (limitedSender)
                {
                    lock (concurrentSendersCountLock)
                    {
                        Interlocked.Decrement(ref concurrentSendersCount);
                        limitedSender = false;
                    }
                }
                if (this.sendState.State == SendingProcessState.Hibernating)
                {
                    this.ChangeState(SendingProcessState.Hibernated);
                }
                else if (!(this.sendState.State == SendingProcessState.Completed ||
                           this.sendState.State == SendingProcessState.Hibernated))
                {
                    this.ChangeState(SendingProcessState.Returned);
                }
            }
        }

        /// <summary>
        /// Runs the full RASP preparation and records the network in the metadata; any failure is
        /// wrapped in PrepareMessageFailedException, so it returns true or throws.
        /// </summary>
        private bool Prepare_RASP_LOCAL(Network raspLocalNetwork)
        {
            if (raspLocalNetwork.NetworkType != NetworkType.RASP_LOCAL)
                throw new ArgumentOutOfRangeException(nameof(Network.NetworkType), raspLocalNetwork.NetworkType, "Must be RASP_LOCAL");

            try
            {
                PrepareRequest();
                this.metadata.Data.NetworkKey = raspLocalNetwork.Key;
                this.metadata.Data.NetworkType = raspLocalNetwork.NetworkType;
                return true;
            }
            catch (Exception e)
            {
                throw new PrepareMessageFailedException(e, "E-REF04023");
            }
        }

        /// <summary>
        /// Pairs a preparation failure with the sub-network it came from, so the caller can tell
        /// which network failed when several were tried.
        /// </summary>
        public class PrepareException : Exception
        {
            public Network Network { get; set; }

            public PrepareException(string message, Exception exception, Network network) : base(message, exception)
            {
                Network = network;
            }
        }

        /// <summary>
        /// Tries each sub-network of the current network in order, or the network itself when it
        /// has none, and keeps the first that succeeds in preparedNetwork. On a resend round
        /// nothing is redone. Per-network exceptions are collected; if nothing succeeded they are
        /// thrown, and DoSendingProcess records them as SendFailed. A refusal without an exception
        /// gives PrepareFailed and a false result instead.
        /// </summary>
        private bool Prepare()
        {
            bool success;
            List<PrepareException> exceptions = new List<PrepareException>();

            if (this.resendAble)
            {
                success = true;
            }
            else
            {
                this.State_Preparing();
                success = false;

                var currentNetwork = NetworkHelper.CurrentNetwork;

                var subNetworks = currentNetwork.SubNetworks ?? Enumerable.Repeat(currentNetwork, 1);

                foreach (var network in subNetworks)
                {
                    // success is only set inside the switch, so this check at the top of the next
                    // iteration is what stops later networks from being tried.
                    if (success) break;

                    switch(network.NetworkType)
                    {
                        case NetworkType.RASP_LOCAL:
                            try
                            {
                                success = this.Prepare_RASP_LOCAL(network);
                                if (success)
                                    preparedNetwork = network;
                                continue;
                            }
                            catch (Exception e)
                            {
                                exceptions.Add(new PrepareException(e.Message, e, network));
                                continue;
                            }

                        case NetworkType.GATEWAY_SERVICE:
                            try
                            {
                                // Also stored in the field, since SendRequest needs its network
                                // key; a later network that is peeked overwrites it.
                                GatewayPeekDocumentResult result = this._gatewayPeekDocumentResult = GatewayClient.PeekDocument(new GatewayPeekDocumentRequest(network.BaseURL ?? throw new ArgumentNullException(null, "BaseURL"), raspMessage.MessageXml.OuterXml, network.Key));
                                ZenlalinLogger.WriteFile("sendingprocess-prepare", new[]
                                {
                                    "currentNetwork: " + JsonConvert.SerializeObject(network, Newtonsoft.Json.Formatting.Indented),
                                    "UBL Document: " + raspMessage.MessageXml.OuterXml,
                                    "Result: " + JsonConvert.SerializeObject(result, Newtonsoft.Json.Formatting.Indented)
                                });
                                // A nag screen is reported through the event but does not stop
                                // preparation; only CanBeSent decides success.
                                NagScreen nagScreen = result.NagScreen;
                                if (nagScreen != null)
                                {
                                    Trace.WriteLine(string.Format("NagScreen encountered from Prepare()! {0}", nagScreen));
                                    NagScreenEncountered(this, result, nagScreen);
                                }
                                success = result.CanBeSent;
                                if (success) preparedNetwork = network;
                                // The peek's message and serialized result are written even when
                                // CanBeSent is false, so the reason for a refusal is kept.
                                this.metadata.Data.SetMessageStatus(result.LocalizedResponseString);
                                this.metadata.Data.SetErrorMessage(new Exception(GatewayClient.SerializePeekResult(result)));
                                continue;
                            }
                            catch (Exception e)
                            {
                                exceptions.Add(new PrepareException(e.Message, e, network));
                                continue;
                            }

                        default:
                            // An unknown network type is not collected; it leaves Prepare at once
                            // and skips any remaining networks.
                            throw new ArgumentOutOfRangeException(nameof(network.NetworkType), network.NetworkType, "Prepare: Unhandled NetworkType");
                    }
                }
            }

            // For example, if the RASP network throws and the gateway refuses without an
            // exception, the one collected exception is thrown instead of setting PrepareFailed; a
            // single exception is rethrown as is, several as an AggregateException.
            if (!success && exceptions.Any())
            {
                if (exceptions.Count == 1) throw exceptions[0];
                throw new AggregateException(exceptions.AsReadOnly());
            }

            if (success)
                this.State_Prepared();
            else
                this.State_PrepareFailed();

            if (success && preparedNetwork == null) throw new InvalidOperationException("Success and null'ed preparedNetwork is invalid");
            return success;
        }

        /// <summary>
        /// On success, moves through Sending, Sent and Completed and returns true. On failure,
        /// stores the error, sets SendFailed and returns resendAble, so the loop continues only for
        /// retryable failures. A process already Hibernating keeps its state and returns true.
        /// </summary>
        private bool Send()
        {
            try
            {
                this.State_Sending();
                this.SendRequest();
                this.State_Sent();
                this.State_Completed();
                return true;
            }
            catch (Exception ex)
            {
                if (this.sendState.State == SendingProcessState.Hibernating)
                {
                    this.metadata.Data.SetErrorMessage(ex);
                    return true;
                }
                this.metadata.Data.SetErrorMessage(ex);
                this.State_SendFailed();
                return this.resendAble;
            }
        }

        /// <summary>
        /// For a retryable failure, sets ForResend, waits out the backoff interval and then counts
        /// the attempt. Exceeding the resend limit or the overall timeout records the error, sets
        /// TimedOut and returns false to end the loop; when resendAble is false it returns false at
        /// once.
        /// </summary>
        private bool PrepareResend()
        {
            bool success = this.resendAble;
            if (success)
            {
                try
                {

                    this.State_ForResend();
                    this.WaitForResend();
                    this.IncreaseResendCount();
                }
                catch (SendingProcessHandlerRetryExceededException ex)
                {
                    this.metadata.Data.SetErrorMessage(ex);
                    this.State_TimedOut();
                    success = false;
                }
                catch (SendingProcessHandlerTimedOutException ex)
                {
                    this.metadata.Data.SetErrorMessage(ex);
                    this.State_TimedOut();
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Passes the metadata to the send state's SetSendingState first. Only when the new state
        /// differs does it record the old state, set the status text and raise StateChange, so
        /// setting the same state twice raises no event.
        /// </summary>
        private void ChangeState(SendingProcessState newState)
        {
            IRaspMetadata raspMetadata = this.metadata.Data;

            this.sendState.SetSendingState(raspMetadata);

            if (newState != this.sendState.State)
            {
                this.sendState.OldState = this.sendState.State;
                this.sendState.State = newState;

                this.SetMessageStatus(newState, raspMetadata);

                // Handlers run on the thread that caused the change: the worker for most changes,
                // the caller's thread for Hibernate and for Start's Returned.
                if (this.StateChange != null)
                {
                    this.StateChange(this.sendState.State, this.sendState.OldState, this);
                }
            }
        }

        private void State_Completed()
        {
            // The completion time is stamped before the state change, so StateChange handlers
            // already see it.
            this.metadata.Data.TimeSendCompleted = System.DateTime.Now;
            this.ChangeState(SendingProcessState.Completed);
        }

        private void State_Returned()
        {
            this.ChangeState(SendingProcessState.Returned);
        }

        private void State_Preparing()
        {
            this.ChangeState(SendingProcessState.Preparing);
        }

        private void State_Prepared()
        {
            this.ChangeState(SendingProcessState.Prepared);
        }

        private void State_PrepareFailed()
        {
            this.ChangeState(SendingProcessState.PrepareFailed);
        }

        private void State_Sending()
        {
            this.ChangeState(SendingProcessState.Sending);
        }

        private void State_Sent()
        {
            this.ChangeState(SendingProcessState.Sent);
        }

        private void State_SendFailed()
        {
            this.ChangeState(SendingProcessState.SendFailed);
        }

        private void State_ForResend()
        {
            this.ChangeState(SendingProcessState.ForResend);
        }

        private void State_Hibernating()
        {
            this.ChangeState(SendingProcessState.Hibernating);
        }

        private void State_TimedOut()
        {
            this.ChangeState(SendingProcessState.TimedOut);
        }

        /// <summary>
        /// Touches only the RASP request; a gateway call in progress is not interrupted by it.
        /// </summary>
        public void CloseConnection()
        {
            if (this.serverRequest != null)
            {
                this.serverRequest.Abort();
            }
        }

        #endregion

        /// <summary>
        /// Maps each state to a fixed status text for the metadata, with a default text for any
        /// state not listed; Completed and Sent share the same text.
        /// </summary>
        private void SetMessageStatus(SendingProcessState state, IRaspMetadata metadata)
        {
            string stateMessage;
            switch (state)
            {
                case SendingProcessState.Completed:
                    stateMessage = "Afsendt";
                    break;
                case SendingProcessState.FaultReturned:
                    stateMessage = "Fejl returneret";
                    break;
                case SendingProcessState.ForResend:
                    stateMessage = "Venter på genafsendelse";
                    break;
                case SendingProcessState.Hibernated:
                    stateMessage = "I dvale";
                    break;
                case SendingProcessState.Hibernating:
                    stateMessage = "Går i dvale";
                    break;
                case SendingProcessState.Prepared:
                    stateMessage = "Forberedt";
                    break;
                case SendingProcessState.PrepareFailed:
                    stateMessage = "Forberedelse fejlede";
                    break;
                case SendingProcessState.Preparing:
                    stateMessage = "Forberedes";
                    break;
                case SendingProcessState.ReadyToSend:
                    stateMessage = "Klar til afsendelse";
                    break;
                case SendingProcessState.Resending:
                    stateMessage = "Genafsendes";
                    break;
                case SendingProcessState.Returned:
                    stateMessage = "Returneret";
                    break;
                case SendingProcessState.SendFailed:
                    stateMessage = "Afsendelse fejlede";
                    break;
                case SendingProcessState.Sending:
                    stateMessage = "Afsendes";
                    break;
                case SendingProcessState.Sent:
                    stateMessage = "Afsendt";
                    break;
                case SendingProcessState.TimedOut:
                    stateMessage = "Tidsudløb";
                    break;
                default:
                    stateMessage = "Ukendt";
                    break;
            }

            metadata.SetMessageStatus(stateMessage);
        }
    }
}
