/*
 * Wraps a RASP message store from a factory for the UI: it builds the folder tree, puts every new
 * message in the outbox, and routes delete, send, move and reparse requests to the store. Start
 * creates a sending handler on first use and starts it together with store listening. Stop and
 * ConfigurationChanged take the same lock as Start. The sending handler calls back into
 * NagScreenEncounteredHandler, which stops the sending process and shows one nag dialog at a time,
 * coordinated through static fields. It logs shown and closed events to the gateway in background
 * tasks and whitelists identifiers so they are skipped later. Store exceptions are re-raised
 * through ExceptionThrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;
using dk.zenlalin.common;
using dk.zenlalin.edelivery;
using dk.gov.oiosi.client.configuration;
using dk.gov.oiosi.client.Dispatching;
using dk.gov.oiosi.client.MessageStore.RASP;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.client.ui.UIMessageStore
{
    public class MessageStore : IFolderChooser, IMessageStore, IAsyncExceptionThrower
    {
        /// <summary>
        ///     Used for locking to ensure only 1 nag dialog is displayed and/or modified at a time.
        /// </summary>
        private static readonly object nagScreenLock = new object();

        /// <summary>
        /// This holds the identifiers of reject-capable nag screens that were confirmed or timed
        /// out, and NagScreenEncounteredHandler returns without a dialog for these. It is static,
        /// so it is shared by every instance, and it is only touched under nagScreenLock.
        /// </summary>
        private static readonly HashSet<string> whitelistedNagScreenIdentifiers = new HashSet<string>();

        /// <summary>
        /// This is the identifier of the nag screen that has claimed the dialog slot, or empty when
        /// the slot is free. It is volatile because NagScreenEncounteredHandler reads it outside
        /// the lock when it decides whether to stop sending.
        /// </summary>
        private static volatile string nagScreensVisibleIdentifier = string.Empty;

        /// <summary>
        ///     Lock object used to block calls to _sendingHandler.Start() and _messageStore.StartListening().
        /// </summary>
        private readonly object _lockHandlers = new object();

        private readonly IRaspMessageStore _messageStore;
        private readonly RaspMessageStoreConfiguration _config;
        /// <summary>
        /// These are the root folders copied from the folder structure, in order; GetRootTreeNodes
        /// turns them into tree nodes.
        /// </summary>
        private readonly List<UIFolder> _rootFolders;     

        /// <summary>
        /// These specific folders are kept so deletes can be moved to the delete folder and the
        /// sending handler can be given the sending, signed and returned folder groups.
        /// </summary>
        private readonly UIFolder _deleteFolder;
        private readonly UIFolder _outboxFolder;
        private readonly UIFolder _sendingFolder;
        private readonly UIFolder _signedFolder;
        private readonly UIFolder _returnedFolder;
        private readonly Form _parentForm;

        /// <summary>
        /// This stays null until StartSendingHandler first runs; SendMessage and
        /// ConfigurationChanged throw ArgumentNullException while it is null.
        /// </summary>
        private ISendingProcessHandler _sendingHandler;

        /// <summary>
        ///     The nag dialog currently displayed, if any.
        /// </summary>
        private NagDialog currentNagDialog;

        /// <summary>
        ///     Initializes a new instance of the <see cref="MessageStore" /> class.
        /// </summary>
        /// <param name="asyncMainExceptionThrownHandler">The asynchronous main exception thrown handler.</param>
        /// <param name="parentForm">The form which holds the message store.</param>
        /// <exception cref="System.ArgumentNullException">parentForm</exception>
        public MessageStore(AsyncMainExceptionThrownHandler asyncMainExceptionThrownHandler, Form parentForm)
        {
            // The form is checked before any store is created; it is later used to marshal nag
            // dialogs onto its thread and as their owner.
            _parentForm = parentForm ?? throw new ArgumentNullException(nameof(parentForm));

            var factory = new RaspMessageStoreFactory();
            _config = ConfigurationHandlerClient.GetConfigurationSection<RaspMessageStoreConfiguration>();
            // The factory is given this instance as folder chooser, so new messages go to the
            // folder returned by SelectFolderToInsertNewMessage.
            _messageStore = factory.GetNewRaspMessageStore(this, asyncMainExceptionThrownHandler);
            _messageStore.ExceptionThrown += OnExceptionThrown;

            var folders = new UIFolderStructure(this, _messageStore);
            // The list is a copy of the structure's root folders, taken once; GetRootTreeNodes
            // reflects only these.
            _rootFolders = new List<UIFolder>(folders.RootFolders);

            _deleteFolder = folders.DeleteFolder;
            _outboxFolder = folders.OutboxFolder;
            _sendingFolder = folders.SendingFolder;
            _signedFolder = folders.SignedFolder;
            _returnedFolder = folders.ReturnedFolder;

            // Auto-send on the outbox follows the configuration read just above;
            // ConfigurationChanged applies it again from the same object.
            _outboxFolder.AutoSend = _config.AutoSendOnInsert;
        }

        /// <summary>
        ///     Returns the store's root-folders' tree-nodes.
        /// </summary>
        /// <returns>the store's root-folders' tree-nodes</returns>
        public TreeNode[] GetRootTreeNodes()
        {
            // Produces one node per root folder, in list order; with no root folders the array is
            // empty.
            var nodes = new TreeNode[_rootFolders.Count];
            for (var i = 0; i < nodes.Length; i++) nodes[i] = _rootFolders[i].Node;

            return nodes;
        }

        /// <summary>
        ///     Selects the folder to insert new message into.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        /// <returns>the folder to insert new message into</returns>
        public IFolder SelectFolderToInsertNewMessage(IRaspMetadata metadata)
        {
            // The metadata is ignored, so every new message goes to the outbox folder.
            return _outboxFolder.Folder;
        }

        /// <summary>
        ///     Occurs when [exception thrown].
        /// </summary>
        public event AsyncExceptionThrownHandler ExceptionThrown;

        /// <summary>
        ///     Deletes the message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <exception cref="dk.gov.oiosi.exception.NullArgumentException"></exception>
        /// <exception cref="RaspMessageStoreDeleteViolationException">Could not delete message, since it is not marked with allow delete.</exception>
        public void DeleteMessage(UIMessage message)
        {
            if (message == null)
                throw new NullArgumentException("The argument 'message' is null", "E-REF01411");

            // AllowDelete is checked before anything else happens. The parent folder's TrueDelete
            // flag then decides between removing the message from the store and moving it into the
            // delete folder.
            if (!message.AllowDelete)
                throw new RaspMessageStoreDeleteViolationException(message.Name, "E-REF01416");

            // Check for the old delete-folder behavior where we should move the element instead of truely removing it
            if (message.Parent.TrueDelete)
                _messageStore.RemoveMessage(message.Message);
            else
                MoveMessage(message, _deleteFolder);
        }

        /// <summary>
        ///     Sends this message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <exception cref="RaspMessageStoreSendViolationException">Could not send message, since it is not marked with allow send.</exception>
        /// <exception cref="System.Exception">Could not send message with id = + message.UniqueDocumentID, exception</exception>
        public void SendMessage(UIMessage message)
        {
            // Every failure, including the guard throws below, is caught and rethrown as a plain
            // Exception naming the document id. Callers therefore receive that outer exception,
            // with the specific one as InnerException.
            try
            {
                // The handler exists only after Start has run at least once.
                if (_sendingHandler == null)
                {
                    throw new ArgumentNullException(nameof(_sendingHandler));
                }

                if (message == null)
                    throw new NullArgumentException("The argument 'message' is null",
                        "E-REF01411");

                if (!message.AllowSend)
                    throw new RaspMessageStoreSendViolationException(message.Name, "E-REF01412");

                var currentNetwork = NetworkHelper.CurrentNetwork;
                var sendCertificate =
                    ConfigurationHandlerClient.GetConfigurationSection<dk.gov.oiosi.extension.wcf.EmailTransport.EmailTransportUserConfig>()
                        .SendCertificate;
                // On a RASP_LOCAL network, a missing send certificate or one whose serial number
                // is empty stops the send. Other network types skip this check.
                if (currentNetwork.NetworkType == NetworkType.RASP_LOCAL &&
                    (sendCertificate == null || sendCertificate.SerialNumber?.Length == 0))
                {
                    throw new SendingCertificateNotConfiguredException("E-REF01413");
                }

                // Only the message id is handed over; the sending handler does the actual
                // transmission.
                _sendingHandler.Send(message.Message.Id);
            }
            catch (Exception ex)
            {
                // The message may be null here, which is why the id is read with ?. and may end up
                // blank in the text.
                throw new Exception(
                    "E-REF01414: Kunne ikke afsende beskeden med id \"" +
                    message?.UniqueDocumentID + "\"",
                    ex);
            }
        }

        /// <summary>
        ///     Moves the message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="targetFolder">The target folder.</param>
        /// <exception cref="NullArgumentException">
        ///     message
        ///     or
        ///     targetFolder
        /// </exception>
        public void MoveMessage(UIMessage message, UIFolder targetFolder)
        {
            if (message == null)
                throw new NullArgumentException("The argument 'message' is null",
                    "E-REF01411");
            if (targetFolder == null)
                throw new NullArgumentException("The argument 'targetFolder' is null",
                    "E-REF01415");

            // A target that is not droppable is ignored silently: the method returns without
            // moving anything and without an exception.
            if (!targetFolder.DropAble)
                return;

            // Check for special cases where we need to send the received documents again
            // if the documents are dragged to get sent again - flag their message id as well
            if (targetFolder.Type == UIFolder.FolderType.OUTGOING && targetFolder.SubType == UIFolder.FolderSubType.NOTSEND)
                message.GenerateMessageIdentifier();

            // The move happens after any identifier regeneration above, so a message dragged into
            // the not-sent outgoing folder is stored under its new identifier.
            _messageStore.MoveMessage(message.Message, targetFolder.Folder);
        }

        /// <summary>
        ///     Starts this instance.
        /// </summary>
        public void Start()
        {
            // The lock keeps Start from interleaving with Stop or ConfigurationChanged, which use
            // the same lock.
            lock (_lockHandlers)
            {
                var emailConfig = ConfigurationHandlerClient.GetConfigurationSection<dk.gov.oiosi.extension.wcf.EmailTransport.EmailTransportUserConfig>();

                // The sending handler is started before the store begins listening, so a failure
                // in it does not stop listening from starting.
                StartSendingHandler(emailConfig);
                _messageStore.StartListening();
            }
        }

        private void StartSendingHandler(dk.gov.oiosi.extension.wcf.EmailTransport.EmailTransportUserConfig emailConfig)
        {
            try
            {
                // The handler is created once and then reused; later calls only try to start it
                // again.
                if (_sendingHandler == null)
                {
                    // The handler gets the folder groups of the sending, signed and returned
                    // folders, plus NagScreenEncounteredHandler as its nag-screen callback.
                    var sending = _sendingFolder.Folder.Group;
                    var signed = _signedFolder.Folder.Group;
                    var returned = _returnedFolder.Folder.Group;

                    _sendingHandler = new SendingProcessHandler(
                        _messageStore.InnerMessageStore,
                        sending,
                        signed,
                        returned,
                        NagScreenEncounteredHandler);
                }

                // On any network other than RASP_LOCAL the handler starts. On RASP_LOCAL it starts
                // only when the configured serial number is non-empty; otherwise it exists but
                // stays idle.
                if (NetworkHelper.CurrentNetwork.NetworkType != NetworkType.RASP_LOCAL ||
                    emailConfig.SendCertificate.SerialNumber != "")
                {
                    _sendingHandler.Start();
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through ExceptionThrown rather than thrown, so Start still
                // goes on to start listening.
                OnExceptionThrown(this, ex);
            }
        }

        /// <summary>
        /// This blocks its caller until a dialog has been shown and closed, unless the screen is
        /// whitelisted. It first polls for the dialog slot, and then Control.Invoke waits while the
        /// modal dialog runs.
        /// </summary>
        private void NagScreenEncounteredHandler(SendingProcess sendingProcess, GatewayPeekDocumentResult peekResult, NagScreen nagScreen)
        {
            var stopSendingLoop = false;
            // A screen with no reject button, or one with the same identifier as the screen now on
            // display, stops the sending process immediately.
            if (nagScreen.RejectButtonLabel == null ||
                nagScreensVisibleIdentifier == nagScreen.Identifier)
            {
                stopSendingLoop = true;
                sendingProcess.Stop();
            }

            // The whitelist is only consulted for screens that have a reject button. A whitelisted
            // screen returns here with no dialog, and it has not been stopped unless the check
            // above applied.
            if (nagScreen.RejectButtonLabel != null)
            {
                lock (nagScreenLock)
                {
                    if (whitelistedNagScreenIdentifiers.Contains(nagScreen.Identifier))
                    {
                        // skipping display of NagDialog, since it is whitelisted
                        return;
                    }
                }
            }

            // Every path that reaches this point leaves the sending process stopped before the
            // dialog is shown.
            if (!stopSendingLoop)
            {
                stopSendingLoop = true;
                sendingProcess.Stop();
            }

            // Wait for the dialog to be ready to be initiated and displayed
            bool whileRunning;
            // This polls every 100 ms until no identifier is claimed and this instance has no
            // dialog. It then claims the slot by setting the identifier inside the same lock, so
            // two callers cannot claim it together.
            do
            {
                lock (nagScreenLock)
                {
                    if (nagScreensVisibleIdentifier == string.Empty && currentNagDialog == null)
                    {
                        nagScreensVisibleIdentifier = nagScreen.Identifier;
                        whileRunning = false;
                    }
                    else
                    {
                        whileRunning = true;
                    }
                }

                if (whileRunning)
                    System.Threading.Thread.Sleep(100);
            } while (whileRunning);

            // Control.Invoke runs the delegate on the form's thread and waits for it. Because
            // ShowDialog is modal, the calling thread stays blocked until the dialog closes.
            _parentForm.Invoke(
                (MethodInvoker)(() =>
                {
                    // The close callback frees the slot, logs the close reason, updates the
                    // whitelist, and finally clears currentNagDialog.
                    currentNagDialog = new NagDialog(nagScreen,
                        (closedNagScreen, reason) =>
                        {
                            Trace.WriteLine($"NagDialog closed with reason: {reason}");

                            // Allow for other nag dialogs to be displayed after this one is closed.
                            lock (nagScreenLock)
                            {
                                // The claim is cleared only if it still belongs to the screen that
                                // closed.
                                if (nagScreensVisibleIdentifier == closedNagScreen.Identifier)
                                {
                                    nagScreensVisibleIdentifier = string.Empty;
                                }
                            }

                            // Logging runs as a separate task, so the close handling does not wait
                            // for the network. Any failure, including a missing base URL, is
                            // traced and sent to Sentry instead of escaping.
                            Task.Run(async () =>
                            {
                                try
                                {
                                    var baseUrl = NetworkHelper.CurrentNetwork.BaseURL ?? throw new NullReferenceException("NetworkHelper.CurrentNetwork.BaseURL is null");
                                    var clientId = GatewayClient.GetClientId();
                                    var senderId = closedNagScreen.SenderId;
                                    GatewayClient.LogClientEventPayloadEventTypeType eventType;
                                    // Each close reason maps to one gateway event type; an unknown
                                    // reason throws inside the task and ends in its catch block.
                                    switch (reason)
                                    {
                                        case NagDialogCloseReason.ClickedConfirm:
                                            eventType = GatewayClient.LogClientEventPayloadEventTypeType.NAGSCREEN_CONFIRM;
                                            break;
                                        case NagDialogCloseReason.ClickedReject:
                                            eventType = GatewayClient.LogClientEventPayloadEventTypeType.NAGSCREEN_REJECT;
                                            break;
                                        case NagDialogCloseReason.Timeout:
                                            eventType = GatewayClient.LogClientEventPayloadEventTypeType.NAGSCREEN_TIMEOUT;
                                            break;
                                        default:
                                            throw new ArgumentOutOfRangeException(nameof(reason), reason, null);
                                    }

                                    await GatewayClient.LogClientEventAsync(new GatewayClient.LogClientEventPayload(
                                        baseUrl,
                                        GatewayClient.SessionId,
                                        clientId,
                                        new GatewayClient.LogClientEventPayloadEventType(eventType, senderId)
                                    ), System.Threading.CancellationToken.None);
                                    Trace.WriteLine("Event logged succesfully.");
                                }
                                catch (Exception exception)
                                {
                                    Trace.TraceError(exception.Message);
                                    Trace.TraceError(exception.StackTrace);
                                    Sentry.SentrySdk.CaptureException(exception);
                                }
                            });

                            // The whitelist is updated here. For example, a screen "X" that has a
                            // reject button and is confirmed gets added, so the next time X is
                            // encountered the handler returns without a dialog; rejecting X
                            // removes it, so X is shown again.
                            switch (reason)
                            {
                                // Open confirm URL and/or add to identifier to whitelist.
                                case NagDialogCloseReason.ClickedConfirm:
                                    // Only an absolute http or https URL, after trimming, is
                                    // opened. Any other value is skipped, and the whitelist update
                                    // below still runs.
                                    if (!string.IsNullOrWhiteSpace(closedNagScreen.ConfirmButtonURL) &&
                                        Uri.TryCreate(closedNagScreen.ConfirmButtonURL.Trim(), UriKind.Absolute, out var confirmUri) &&
                                        (confirmUri.Scheme == Uri.UriSchemeHttp || confirmUri.Scheme == Uri.UriSchemeHttps))
                                    {
                                        // Where no browser can be started (Mono: Win32Exception) the
                                        // rest of the close handling must still run.
                                        try
                                        {
                                            Process.Start(confirmUri.AbsoluteUri);
                                        }
                                        catch (System.ComponentModel.Win32Exception exception)
                                        {
                                            Trace.TraceError(exception.Message);
                                        }
                                    }

                                    // Only screens with a reject button are whitelisted; screens
                                    // without one are shown every time they are encountered.
                                    if (closedNagScreen.RejectButtonLabel != null)
                                    {
                                        lock (nagScreenLock)
                                        {
                                            whitelistedNagScreenIdentifiers.Add(closedNagScreen.Identifier);
                                        }
                                    }

                                    break;
                                // Removes identifier from whitelist.
                                case NagDialogCloseReason.ClickedReject:
                                    lock (nagScreenLock)
                                    {
                                        whitelistedNagScreenIdentifiers.Remove(closedNagScreen.Identifier);
                                    }

                                    break;
                                // A timeout whitelists the screen the same way a confirm does, but
                                // opens no URL.
                                case NagDialogCloseReason.Timeout:
                                    if (closedNagScreen.RejectButtonLabel != null)
                                    {
                                        lock (nagScreenLock)
                                        {
                                            whitelistedNagScreenIdentifiers.Add(closedNagScreen.Identifier);
                                        }
                                    }

                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException(nameof(reason), reason, null);
                            }

                            // Clearing this, together with freeing the identifier above, lets a
                            // waiting caller's polling loop claim the slot.
                            currentNagDialog = null;
                        });

                    // The SHOW event is logged in the background, with failures traced and sent to
                    // Sentry, while the dialog opens.
                    Task.Run(async () =>
                    {
                        try
                        {
                            var baseUrl = NetworkHelper.CurrentNetwork.BaseURL ?? throw new NullReferenceException("NetworkHelper.CurrentNetwork.BaseURL is null");
                            var clientId = GatewayClient.GetClientId();
                            var senderId = nagScreen.SenderId;
                            await GatewayClient.LogClientEventAsync(new GatewayClient.LogClientEventPayload(
                                baseUrl,
                                GatewayClient.SessionId,
                                clientId,
                                new GatewayClient.LogClientEventPayloadEventType(
                                    GatewayClient.LogClientEventPayloadEventTypeType.SHOW_NAGSCREEN, senderId)
                            ), System.Threading.CancellationToken.None);
                        }
                        catch (Exception exception)
                        {
                            Trace.TraceError(exception.Message);
                            Trace.TraceError(exception.StackTrace);
                            Sentry.SentrySdk.CaptureException(exception);
                        }
                    });

                    // The dialog is modal and owned by the parent form, so this delegate, and the
                    // Invoke call wrapping it, return only after it closes.
                    currentNagDialog.ShowDialog(_parentForm);
                }));
        }

        /// <summary>
        /// This throws before taking the lock if Start has never created the handler.
        /// </summary>
        public void ConfigurationChanged()
        {
            if (_sendingHandler == null)
            {
                throw new ArgumentNullException(nameof(_sendingHandler));
            }

            // Under the same lock as Start and Stop, and by the same certificate rule as Start.
            lock (_lockHandlers)
            {
                // Listening and sending are both stopped before the settings are reapplied.
                // Listening is then restarted before the sending handler, which is the reverse of
                // the order in Start.
                _messageStore.StopListening();
                _sendingHandler.Stop();

                // AutoSendOnInsert is read from the configuration object captured in the
                // constructor.
                _outboxFolder.AutoSend = _config.AutoSendOnInsert;

                _messageStore.StartListening();
                // The email configuration is read fresh here, so a newly set certificate can let
                // the handler start. Handler failures go to ExceptionThrown, as they do in Start.
                StartSendingHandler(ConfigurationHandlerClient.GetConfigurationSection<dk.gov.oiosi.extension.wcf.EmailTransport.EmailTransportUserConfig>());
            }
        }

        /// <summary>
        ///     Stops this instance.
        /// </summary>
        public void Stop()
        {
            // The null-conditional calls let Stop run safely before Start has ever created the
            // handler.
            lock (_lockHandlers)
            {
                _messageStore?.StopListening();
                _sendingHandler?.Stop();
            }
        }

        /// <summary>
        ///     Called when [exception thrown].
        /// </summary>
        /// <param name="caller">The caller.</param>
        /// <param name="ex">The ex.</param>
        private void OnExceptionThrown(object caller, Exception ex)
        {
            // The exception is re-raised with this store as the sender; when nothing is
            // subscribed, it is dropped.
            if (ExceptionThrown != null) ExceptionThrown(this, ex);
        }

        /// <summary>
        ///     Move invalid messages back to top folder and parse them again
        /// </summary>
        public void ReparseMessage(UIMessage message)
        {
            // The document buffer is read once and used both for parsing and for adding the
            // message back.
            var messageBuffer = message.GetDocument();
            var folder = message.Parent.Folder;
            var oldMetadata = message.Message.Metadata;

            // Parsing happens before removal, so if parsing throws, the stored message is left
            // untouched.
            var newMetadata = DocumentParser.ParseDocument(message.DocumentSize, messageBuffer);

            // The message is removed before the re-add. If adding with the new metadata fails, the
            // old name and metadata are put back into the same folder, and the original exception
            // is rethrown to the caller.
            _messageStore.RemoveMessage(message.Message);
            try
            {
                _messageStore.AddMessage(newMetadata.Name, folder, messageBuffer, newMetadata);
            }
            catch
            {
                // In case the parse still fails, revert to old.
                _messageStore.AddMessage(message.Name, folder, messageBuffer, oldMetadata);
                throw;
            }
        }
    }
}
