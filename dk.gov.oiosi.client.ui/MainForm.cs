/*
 * Hosts the client's main window: a folder tree on the left, a toolbar and message list on the
 * right, and a status bar that shows how many documents the selected folder holds. When the window
 * is first shown, a wait dialog runs Init. Init checks the gateway identity, sets up default
 * configuration and starts a background update check. It then builds the message store, wires it
 * into the tree, list, toolbar and menu, starts it and, on the RASP_LOCAL network type, validates
 * the root and signing certificates. Selecting a folder moves the added and removed subscriptions
 * to that folder so the count stays current. The configuration dialog restarts the store, and
 * closing runs Stop under a wait dialog before the process exits with a code that depends on
 * whether the store was ever created.
 */
namespace dk.gov.oiosi.client.ui
{
    
    using System;
    using System.Collections.Immutable;
    using System.ComponentModel;
    using System.Configuration;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Sentry;
    using dk.zenlalin.common;
    using dk.zenlalin.edelivery;
    using dk.gov.oiosi.client.controls.certificate;
    using dk.gov.oiosi.client.ui.Configuration;
    using dk.gov.oiosi.client.ui.Errors;
    using dk.gov.oiosi.client.ui.Folders;
    using dk.gov.oiosi.client.ui.Messages;
    using dk.gov.oiosi.client.ui.UIMessageStore;
    using dk.gov.oiosi.client.ui.Update;
    using dk.gov.oiosi.configuration;
    using dk.gov.oiosi.exception;
    using dk.gov.oiosi.raspProfile;
    using dk.gov.oiosi.security;
    using dk.gov.oiosi.security.lookup;
    
    /// <summary>
    /// The main window of NemHandel Klient
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Registered on the AppDomain in Init once the message store exists, so any exception that
        /// escapes any thread from then on is shown in a blocking error window.
        /// </summary>
        public static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ErrorWindow.ShowBlockingErrorWindow((Exception)e.ExceptionObject);
        }
        
        /// <summary>
        /// Header and body pairs for the wait dialog shown during startup, during a restart after a
        /// configuration change, and during shutdown.
        /// </summary>
        const string STARTCLIENTHEADER = "Starter klienten";
        const string STARTCLIENTTEXT = "Klienten er ved at starte op. Dette kan tage et stykke tid.";
        const string RESTARTCLIENTHEADER = "Genstarter klienten";
        const string RESTARTCLIENTTEXT = "Klienten er ved at genstarte. Dette kan tage et stykke tid.";
        const string STOPCLIENTHEADER = "Stopper klienten";
        const string STOPCLIENTTEXT = "Klienten er ved at lukke ned. Dette kan tage et stykke tid.";
        
        /// <summary>
        /// Bound to this form; Init makes it listen to the message store so that store errors reach
        /// the UI.
        /// </summary>
        private readonly UIExceptionListener _exceptionListener;
        /// <summary>
        /// Stays null until Init gets as far as constructing the store; FormClosed, Restart and
        /// Stop test for null to find out whether startup got that far.
        /// </summary>
        private UIMessageStore.MessageStore _messageStore;
        /// <summary>
        /// The folder currently selected in the tree, whose MessageCount feeds the status bar;
        /// OnFolderSelected replaces it.
        /// </summary>
        private UIMessageStore.UIFolder _folder;
        /// <summary>
        /// The handlers are kept in fields so the same delegate instances can be removed with -=
        /// when the selection moves; a new lambda would not match and so would not unsubscribe.
        /// </summary>
        private readonly UIMessageStore.UIMessageAddedEventHandler _messageAddedEventHandler;
        private readonly UIMessageStore.UIMessageRemovedEventHandler _messageRemovedEventHandler;
        /// <summary>
        /// Passed to the configuration form, the message store and the certificate part; it points
        /// at LoadMetaDataException, so those failures show a non-blocking error window.
        /// </summary>
        private readonly AsyncMainExceptionThrownHandler asyncMainExceptionThrownHandler;

        private IContainer components;
        private MenuStrip pocMenuStrip;
        private MessageFunctionsToolStripMenuItem messageFunctionsToolStripMenuItem;
        private ToolStripMenuItem opsætningToolStripMenuItem;
        private ToolStripMenuItem sendToolStripMenuItem;
        private ToolStripMenuItem configurationToolStripMenuItem;
        private SplitContainer splitContainer1;
        private Label label1;
        private ToolStripMenuItem hjælpToolStripMenuItem;
        private ToolStripMenuItem onlineHjælpMenuItem;
        private ToolStripMenuItem sletToolStripMenuItem1;
        private ToolStripMenuItem visToolStripMenuItem1;
        private ToolStripMenuItem udskrivToolStripMenuItem;
        private MessageFolderTreeView messageFolderTreeView;
        private ToolStripStatusLabel lblStatusBar;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel tsslDocumentsCount;
        private ToolStripStatusLabel tsslDocumentsCountName;
        private MessagesListView messagesListView;
        private MessageToolStrip messageToolStrip;
        private ToolStripMenuItem omPOCKlientToolStripMenuItem;
        private HelpProvider helpProvider;
        private ToolStripDropDownButton ddbRestartService;
        private ToolStripMenuItem nemHandelValideringToolStripMenuItem;
        private ToolStripMenuItem nemHandelsregisteretToolStripMenuItem;
        private Panel panel2;
        private Panel panel1;
        private Panel panel3;

        /// <summary>
        /// Signature used to re-enter SetMessageCount through Invoke when it is called off the UI
        /// thread.
        /// </summary>
        private delegate void SetMessageCountCallback();
        
        #region Constructors
        /// <summary>
        /// Constructor for the window
        /// </summary>
        public MainForm()
        {
            // The listener and the handlers are created here, but the message store itself is only
            // built later in Init, after the window has been shown.
            _exceptionListener = new UIExceptionListener(this);
            _messageAddedEventHandler = (message) => OnMessageAdded(message);
            _messageRemovedEventHandler = (message) => OnMessageRemoved(message);

            InitializeComponent();
            // Readonly, so it can only be assigned once, here in the constructor.
            asyncMainExceptionThrownHandler = LoadMetaDataException;
            
            //Setup action objects - to enable/disable controls
            var actions = new Messages.Actions();
            
            //Add to controls
            messageToolStrip.SetActions(actions);       //toolstrip
            // The toolbar, the list and the menu all share one Actions instance, so enabling or
            // disabling an action changes all three views together.
            messagesListView.SetActions(actions);       //listview
            messageFunctionsToolStripMenuItem.SetActions(actions);      //menus

            // Folder selection drives the message count and the event subscriptions; the first
            // selection comes from DefaultSelect at the end of Init.
            messageFolderTreeView.FolderSelected += OnFolderSelected;
        }
        #endregion

        #region Action trigger events

        /// <summary>
        /// Order matters: the previous folder is unhooked before _folder is replaced, otherwise the
        /// old folder would keep rewriting the count. A null folder throws on subscribe, and the
        /// catch shows that in the error window.
        /// </summary>
        private void OnFolderSelected(UIFolder folder)
        {
            try
            {
                // remove folder.MessageAdded event
                if (_folder != null)
                {
                    // Skipped on the first selection, when no folder has been chosen yet.
                    _folder.MessageAdded -= _messageAddedEventHandler;
                    _folder.MessageRemoved -= _messageRemovedEventHandler;
                }
                _folder = folder;

                // subscribe to folder.MessageAdded event
                folder.MessageAdded += _messageAddedEventHandler;
                folder.MessageRemoved += _messageRemovedEventHandler;

                // Refreshes the count at once so the status bar matches the new folder without
                // waiting for an add or remove event.
                SetMessageCount();
            }
            catch (Exception e)
            {
                ErrorWindow.ShowBlockingErrorWindow(e);
            }
        }

        /// <summary>
        /// The count is read again from the folder instead of being adjusted by one, so a missed
        /// event cannot leave it off.
        /// </summary>
        private void OnMessageAdded(UIMessage message)
        {
            SetMessageCount();
        }

        private void OnMessageRemoved(UIMessage message)
        {
            SetMessageCount();
        }

        /// <summary>
        /// Writes the selected folder's message count and a singular or plural label to the status
        /// bar. It returns early while the application is closing, so it does not touch the UI
        /// during shutdown.
        /// </summary>
        private void SetMessageCount()
        {
            if (ClientApplication.IsClosing())
                return;

            if (this.InvokeRequired)
            {
                //We're on the wrong thread, run on the UI thread
                SetMessageCountCallback d = new SetMessageCountCallback(SetMessageCount);
                // Invoke blocks the calling thread until the UI thread has run the update; the
                // re-entered call then takes the direct path below.
                this.Invoke(d, new object[] { });
                return;
            }
            // Only a count of exactly 1 uses the singular label; 0, 3 and every other count use
            // the plural label.
            if (_folder.Folder.MessageCount == 1)
                tsslDocumentsCountName.Text = "Dokument";
            else
                tsslDocumentsCountName.Text = "Dokumenter";
            tsslDocumentsCount.Text = _folder.Folder.MessageCount.ToString();
        }
        #endregion

        /// <summary>
        /// Handle configuration menu click
        /// </summary>
        /// <param name="sender">Source of call</param>
        /// <param name="e">Parameter as EventArgs</param>
        private void ConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The using declaration disposes the configuration form when the try block ends,
                // which is after the restart dialog has returned.
                using var configurationForm = new ConfigurationForm();       //the form
                configurationForm.Populate(asyncMainExceptionThrownHandler);      //populate the form

                //configuration changed?
                if (configurationForm.ShowDialog() == DialogResult.OK)
                {
                    // A restart happens only on an OK result; cancelling leaves the running store
                    // untouched. Restart runs synchronously inside the delegate, which then
                    // returns a task that has already completed.
                    var waitForm = new WaitForm();
                    waitForm.ShowProgressDialog(RESTARTCLIENTHEADER, RESTARTCLIENTTEXT, () =>
                    {
                        Restart();

                        return Task.CompletedTask;
                    });
                }
            }
            catch (Exception err)
            {
                ErrorWindow.ShowBlockingErrorWindow(err);
            }
        }


        /// <summary>
        /// Handle help menu click
        /// </summary>
        /// <param name="sender">Source of call</param>
        /// <param name="e">Parameter as EventArgs</param>
        private void OnlineHjælpMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The URL comes from the webRegHelp app setting; if the launch fails, the
                // exception goes to the error window.
                Process.Start(ConfigurationManager.AppSettings["webRegHelp"]);
            }
            catch (Exception err)
            {
                ErrorWindow.ShowBlockingErrorWindow(err);
            }
        }

        /// <summary>
        /// Handle Om POC Klient menu click
        /// </summary>
        /// <param name="sender">Source of call</param>
        /// <param name="e">Parameter as EventArgs</param>
        private void OmPOCKlientToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shown modally, with this form as its owner.
            var aboutWindow = new About();
            aboutWindow.ShowDialog(this);
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Exit code -1 means startup never created the message store, and 0 means it did.
            // Environment.Exit ends the process even if other foreground threads, such as the
            // update check, are still running.
            if (_messageStore == null)
                Environment.Exit(-1);
            Environment.Exit(0);
        }

        /// <summary>
        /// Initializes the NemHandel Klient MainForm.
        /// <para>To initialize it means that it reads all folders from the database and build a tree in the lefthand side of the mainform.</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            try
            {
                // The startup work runs inside the wait dialog. Init handles its own exceptions,
                // so this catch only covers failures in showing the dialog.
                var waitForm = new WaitForm();
                waitForm.ShowProgressDialog(STARTCLIENTHEADER, STARTCLIENTTEXT, async () =>
                {
                    await Init(CancellationToken.None);
                });
            }
            catch (Exception err)
            {
                ErrorWindow.ShowBlockingErrorWindow(err);
            }
        }

        /// <summary>
        /// Runs the startup sequence in dependency order: identity check, then configuration, then
        /// the store. The views get the store before it starts, and DefaultSelect runs last whether
        /// or not the earlier steps succeeded.
        /// </summary>
        private async Task Init(CancellationToken cancellationToken)
        {
            try
            {
                // Names the thread that runs the startup work; the restart and stop paths do the
                // same with their own names.
                Thread.CurrentThread.Name = $"NemHandel Klient {VersionHelper.AssemblyVersion} MainForm init thread";

                GatewayClient.WhoamiResult whoami;
                try
                {
                    // The identity check is the one fatal step: any exception is reported to
                    // Sentry and shown, and then the process exits with code 2.
                    whoami = await GatewayClient.EnsureWhoami(cancellationToken);
                    var whoamiResult = whoami;
                    // Attaches the whoami result as a context to the Sentry events that follow.
                    SentrySdk.ConfigureScope(scope =>
                    {
                        scope.Contexts["Whoami"] = whoamiResult;
                    });

                    // Logs the status code and a JSON dump of the whole result to a file.
                    ZenlalinLogger.WriteFile("whoami-result", new[]
                    {
                        "Whoami result:",
                        $"Status code: {whoamiResult.StatusCode}",
                        Newtonsoft.Json.JsonConvert.SerializeObject(whoamiResult)
                    });

                    // An unauthenticated result is not fatal: the user is told that sending will
                    // not work, and startup continues.
                    if (!whoamiResult.Authenticated)
                    {
                        ErrorWindow.ShowBlockingErrorWindow(new Exception(
                            string.Join(Environment.NewLine,
                                "Det var ikke muligt at hente nødvendig konfiguration. " +
                                "Du kan derfor ikke afsende dokumenter fra programmet.",
                                " ",
                                "Luk og start programmet igen om 5 minutter.",
                                " ",
                                "Hvis problemet ikke forsvinder af sig selv, kontakt da Zenlalin for support.")));
                    }
                }
                catch (Exception e)
                {
                    SentrySdk.CaptureException(e);
                    ErrorWindow.ShowBlockingErrorWindow(new Exception(
                        string.Join(Environment.NewLine,
                            "Fejl ved hentning af nødvendig konfiguration, prøv venligst igen om 5 minutter.",
                            " ",
                            "Hvis fejlen fortsat opstår, kontakt da Zenlalin for hjælp.",
                            " ",
                            "Programmet lukker når du trykker OK",
                            " ",
                            "Teknisk beskrivelse af fejlen:",
                            e.Message),
                        e));
                    // Runs only after the user dismisses the blocking window, so the message is
                    // seen before the process ends with code 2.
                    Environment.Exit(2);
                }
                
                var setupDefaultConfiguration = new SetupDefaultConfiguration(this);        //new setup default configuration class
                // Default sections are set up before the certificate check further down reads
                // RootCertificateCollectionConfig from configuration.
                setupDefaultConfiguration.SetupAllSections();

                // The update check runs on its own thread, so startup does not wait for it.
                StartUpdateCheckInNewThread();

                // From here on _messageStore is non-null, which makes FormClosed exit with code 0
                // and lets Restart and Stop reach the store.
                _messageStore = new MessageStore(asyncMainExceptionThrownHandler, this);

                // The wiring forms a chain: the tree gets the store, the list follows the tree's
                // selected folder, and the toolbar and menu follow the list's selected messages.
                messageFolderTreeView.SetMessageStore(_messageStore);
                messagesListView.SetFolderSelector(messageFolderTreeView);
                messageToolStrip.SetMessageSelector(messagesListView);
                messageFunctionsToolStripMenuItem.SetMessageSelector(messagesListView);

                // Hooked only at this point, so exceptions thrown earlier are handled by the local
                // catch blocks instead.
                AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
                // The listener is attached before Start, so errors raised while the store starts
                // already reach the UI.
                _exceptionListener.ListenTo(_messageStore);
                _messageStore.Start();
                Invalidate();

                // Certificate checks run only on the RASP_LOCAL network type; other network types
                // skip them.
                if (NetworkHelper.CurrentNetwork.NetworkType == NetworkType.RASP_LOCAL)
                    this.ValidateCertificates(asyncMainExceptionThrownHandler);
            }
            catch (MainException me)
            {
                ErrorWindow.ShowBlockingErrorWindow(me);
            }
            catch (Exception e)
            {
                ErrorWindow.ShowBlockingErrorWindow(e);
            }

            // Runs even after a caught failure; selecting the default folder raises
            // FolderSelected, which subscribes to that folder and fills in the count.
            messageFolderTreeView.DefaultSelect();
        }

        /// <summary>
        /// The non-blocking counterpart to the blocking windows used elsewhere; reached through
        /// asyncMainExceptionThrownHandler.
        /// </summary>
        public void LoadMetaDataException(object sender, MainException ex)
        {
            ErrorWindow.ShowErrorWindow(ex);
        }

       
        
        /// <summary>
        /// A plain Thread is a foreground thread by default; the Environment.Exit calls on the
        /// close path end the process whether or not it has finished.
        /// </summary>
        private void StartUpdateCheckInNewThread()
        {
            ThreadStart threadFunction = new UpdateCheck(this).ShowNewVersionFormIfNewVersionHasBeenReleased;
            var thread = new Thread(threadFunction) {Name = "UpdateCheck Thread"};
            thread.Start();
        }

        /// <summary>
        /// The state becomes closing before Stop runs, so SetMessageCount leaves the UI alone, and
        /// becomes closed once the wait dialog returns.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            ClientApplication.State = ApplicationStates.closing;
            var waitForm = new WaitForm();

            waitForm.ShowProgressDialog(STOPCLIENTHEADER, STOPCLIENTTEXT, () =>
            {
                Stop();

                return Task.CompletedTask;
            });
            ClientApplication.State = ApplicationStates.closed;
        }

        /// <summary>
        /// Called inside the wait dialog's delegate; it passes the configuration change to the
        /// store only if startup created one.
        /// </summary>
        private void Restart()
        {
            Thread.CurrentThread.Name = $"NemHandel Klient {VersionHelper.AssemblyVersion} MainForm restart thread";
            if (_messageStore != null)
                _messageStore.ConfigurationChanged();
        }

        /// <summary>
        /// Called inside the wait dialog's delegate when the form closes; it stops the store only
        /// if startup created one.
        /// </summary>
        private void Stop()
        {
            Thread.CurrentThread.Name = $"NemHandel Klient {VersionHelper.AssemblyVersion} MainForm close thread";
            if (_messageStore != null)
                _messageStore.Stop();
        }

        /// <summary>
        /// if no root certificate is available, display root certificate error message box.
        /// </summary>
        private void RootCertificateErrorMessageBox()
        {
            // Marshalled to the UI thread because this is reached from the startup work. After the
            // user closes the box, Close raises FormClosing, so Stop still runs before the
            // application exits.
            this.Invoke((MethodInvoker)delegate
            {
                var rootCertificateMessageBox = new RootCertificateMessageBox();
                rootCertificateMessageBox.ShowDialog(this);
                                
                Close();            //close main window
                System.Windows.Forms.Application.Exit();        //exit application
            });
        }

        /// <summary>
        /// It is checked that at least one of the configured root certificates is available in the certificate store.
        /// If none is found, a message box is shown to the user and the application closes.
        /// In a second step it is checked whether the function signature certificate has expired or is close to expiry.
        /// </summary>
        private void ValidateCertificates(AsyncMainExceptionThrownHandler asyncMainExceptionThrownHandler)
        {
            var rootCertificateCollectionConfig = ConfigurationHandler.GetConfigurationSection<RootCertificateCollectionConfig>();

            var certificateLoader = new CertificateLoader();
            // Set as soon as any configured location yields a certificate; the loop still visits
            // every location.
            bool foundValidRootCertificates = false;

            foreach (RootCertificateLocation rootCertificateLocation in rootCertificateCollectionConfig.RootCertificateCollection)
            {
                try {
                    // A not-found error is ignored so the next location can be tried. Multiple
                    // matches or other errors are shown but do not stop the loop, and they do not
                    // set the flag.
                    certificateLoader.GetCertificateFromStore(rootCertificateLocation);
                    foundValidRootCertificates = true;
                }
                catch (CertificateLoaderCertificateNotFoundException)
                {
                    // This root cert wasn't valid, let's try the rest...
                }
                catch (CertificateLoaderMultipleCertificatesFoundException certificateLoaderMultipleCertificatesFoundException)
                {
                    ErrorWindow.ShowBlockingErrorWindow(certificateLoaderMultipleCertificatesFoundException);
                }
                catch (Exception exception)
                {
                    ErrorWindow.ShowBlockingErrorWindow(exception);
                }
            }
            
            // If every location failed, for example all three configured locations threw
            // not-found, the user is told and the application shuts down.
            if (!foundValidRootCertificates)
            {
                this.RootCertificateErrorMessageBox();
            }

            try
            {
                //get configuration
                var configurationCertificatesPart = new ConfigurationCertificatesPart();      //all certificates
                configurationCertificatesPart.Populate(asyncMainExceptionThrownHandler);        //populate


                //check the validity of the certificate
                if (configurationCertificatesPart.IsCertificateOkay(14, out var uiCertificate, out var error))
                {
                    try
                    {
                        // For a valid certificate, its subject becomes the Sentry user id and a
                        // heartbeat message is sent. Any failure while reading the subject is
                        // swallowed so startup goes on.
                        if(uiCertificate != null)
                        {
                            var certificateSubject = uiCertificate.Certificate.Subject.SubjectString;
                            
                            SentrySdk.ConfigureScope(scope => { scope.User = new SentryUser { Id = certificateSubject }; });
                            SentrySdk.CaptureMessage($"Heartbeat with certificate subject: {certificateSubject}");
                        }
                    }
                    // Exceptions that occur when unexpected certificate format, which we don't want to halt the program for
                    catch {}
                    // When the certificate is fine, no dialog is shown.
                    return;
                }

                // the certificate is either expired or close to be expired

                MessageBoxIcon icon;
                string caption;
                // An error selects the error icon and the problem caption; otherwise a warning
                // icon and an information caption are used.
                if (error)            // Invalid
                {
                    icon = MessageBoxIcon.Error;
                    caption = "Certifikat problemer";
                }
                else
                {
                    icon = MessageBoxIcon.Warning;
                    caption = "Certifikat information";
                }
                // With a certificate present, ShowBox gets an error flag that matches the chosen
                // icon and caption.
                if(uiCertificate != null)
                {
                    bool error1;
                    if (error)
                    {
                        icon = MessageBoxIcon.Error;
                        caption = "Certifikat problemer";
                        error1 = true;
                    }
                    else
                    {
                        icon = MessageBoxIcon.Warning;
                        caption = "Certifikat information";
                        error1 = false;
                    }
                    this.ShowBox(caption, uiCertificate, icon, error1);
                }
                else
                {
                    this.ShowBox(caption, uiCertificate, icon, error);
                }
                
            }
            catch (Exception err)
            {
                // Failures while populating or checking certificates are shown in a blocking
                // window, and startup then continues.
                ErrorWindow.ShowBlockingErrorWindow(err);
            }
        }
        /// <summary>
        /// Builds the certificate dialog texts. An error selects the wording for an expired
        /// certificate, otherwise the wording for one about to expire. Both include NotAfter
        /// formatted as day-month-year with 24-hour time.
        /// </summary>
        public void ShowBox(string subject, UiCertificate uiCertificate, MessageBoxIcon messageBoxIcon, bool error)
        {
            string into;
            string certificate;
            string period;
            string explanation;

            var x509Certificate2 = uiCertificate.Certificate.Certificate;
            if (error)
            {
                into = "Funktionssignaturen med følgende navn";
                certificate = uiCertificate.DisplayString;
                period = "er udløbet den " + x509Certificate2.NotAfter.ToString("dd-MM-yyyy HH:mm:ss") + ".";
                explanation = "Du skal bestille og installere en ny funktionssignatur, og vælge dette i konfigurationen før du igen kan afsende dokumenter.\nDu kan læse mere via nedenstående link.";
            }
            else
            {
                into = "Funktionssignaturen med følgende navn";
                certificate = uiCertificate.DisplayString;
                period = "udløber den " + x509Certificate2.NotAfter.ToString("dd-MM-yyyy HH:mm:ss") + ".";
                explanation = "Du skal genbestille og installere din funktionssignatur, og vælge dette i konfigurationen, inden certifikatet udløber.\nDu kan læse mere via nedenstående link.";
            }

            // Shown through Invoke because it is reached from the startup work; OK in the dialog
            // passes the certificate on to RenewCertificate.
            this.Invoke((MethodInvoker)delegate
            {
                var certificateMessageBox = new CertificateMessageBox(into, certificate, period, explanation, subject, messageBoxIcon);
                DialogResult results = certificateMessageBox.ShowDialog(this);
                if (results == DialogResult.OK)
                    this.RenewCertificate(uiCertificate);
            });
        }
        public void RenewCertificate(UiCertificate uiCertificate)
        {
        }

        #region top menu strip panel events

        private void NemHandelValideringToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The console tool is located in the directory of the running executable rather than
            // being resolved through PATH.
            FileInfo executableFile = new System.IO.FileInfo(Application.ExecutablePath);
            System.Diagnostics.Process.Start(Path.Combine(executableFile.DirectoryName, "dk.zenlalin.edelivery.verify.Console.exe"));
        }

        private void NemHandelsregisteretToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The lookup URL from the NhrLookupUrl setting opens only on a Yes or OK answer;
                // failures open a modal error window owned by this form.
                DialogResult dr = System.Windows.Forms.MessageBox.Show(this, "NemHandelsRegisterets Opslagsside vil åbne i din standard browser.", "Opslag i NemHandelRegisteret", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (dr == DialogResult.Yes || dr == DialogResult.OK)
                {
                    System.Diagnostics.Process.Start(ConfigurationManager.AppSettings["NhrLookupUrl"]);
                }
            }
            catch (Exception ex)
            {
                ErrorWindow dlg = new ErrorWindow(ex);
                dlg.ShowDialog(this);

            }
        }

        #endregion

        /// <summary>
        /// Designer components are disposed only when disposing is true, that is, when called from
        /// Dispose rather than from a finalizer.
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
        /// Designer layout: the menu strip on top, the status bar at the bottom, and a split
        /// container filling the rest, with the folder tree on the left and the toolbar over the
        /// message list on the right. It also hooks the Shown, FormClosing and FormClosed events
        /// that drive startup and shutdown.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this.pocMenuStrip = new MenuStrip();
            this.opsætningToolStripMenuItem = new ToolStripMenuItem();
            this.configurationToolStripMenuItem = new ToolStripMenuItem();
            this.hjælpToolStripMenuItem = new ToolStripMenuItem();
            this.onlineHjælpMenuItem = new ToolStripMenuItem();
            this.omPOCKlientToolStripMenuItem = new ToolStripMenuItem();
            this.nemHandelValideringToolStripMenuItem = new ToolStripMenuItem();
            this.nemHandelsregisteretToolStripMenuItem = new ToolStripMenuItem();
            this.sendToolStripMenuItem = new ToolStripMenuItem();
            this.sletToolStripMenuItem1 = new ToolStripMenuItem();
            this.visToolStripMenuItem1 = new ToolStripMenuItem();
            this.udskrivToolStripMenuItem = new ToolStripMenuItem();
            this.splitContainer1 = new SplitContainer();
            this.panel2 = new Panel();
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.panel3 = new Panel();
            this.lblStatusBar = new ToolStripStatusLabel();
            this.statusStrip = new StatusStrip();
            this.tsslDocumentsCount = new ToolStripStatusLabel();
            this.tsslDocumentsCountName = new ToolStripStatusLabel();
            this.ddbRestartService = new ToolStripDropDownButton();
            this.helpProvider = new HelpProvider();
            this.messageFolderTreeView = new MessageFolderTreeView();
            this.messagesListView = new MessagesListView();
            this.messageToolStrip = new MessageToolStrip();
            this.messageFunctionsToolStripMenuItem = new MessageFunctionsToolStripMenuItem();
            this.pocMenuStrip.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // pocMenuStrip
            // 
            this.pocMenuStrip.BackColor = SystemColors.ControlLight;
            this.pocMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.messageFunctionsToolStripMenuItem,
                this.opsætningToolStripMenuItem,
                this.hjælpToolStripMenuItem});
            this.pocMenuStrip.Location = new Point(0, 0);
            this.pocMenuStrip.Name = "pocMenuStrip";
            this.pocMenuStrip.Size = new Size(1008, 24);
            this.pocMenuStrip.TabIndex = 2;
            this.pocMenuStrip.Text = "menuStrip1";
            // 
            // opsætningToolStripMenuItem
            // 
            this.opsætningToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.configurationToolStripMenuItem});
            this.opsætningToolStripMenuItem.Name = "opsætningToolStripMenuItem";
            this.opsætningToolStripMenuItem.ShortcutKeyDisplayString = "O";
            this.opsætningToolStripMenuItem.ShortcutKeys = Keys.Alt | Keys.O;
            this.opsætningToolStripMenuItem.Size = new Size(78, 20);
            this.opsætningToolStripMenuItem.Text = "Opsætning";
            this.opsætningToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // configurationToolStripMenuItem
            // 
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Size = new Size(147, 22);
            this.configurationToolStripMenuItem.Text = "Konfiguration";
            this.configurationToolStripMenuItem.ShortcutKeyDisplayString = "ctrl-,";
            this.configurationToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.Oemcomma;
            this.configurationToolStripMenuItem.Click += new EventHandler(this.ConfigurationToolStripMenuItem_Click);
            // 
            // onlineHjælpMenuItem
            // 
            this.onlineHjælpMenuItem.Name = "onlineHjælpMenuItem";
            this.onlineHjælpMenuItem.Size = new Size(51, 20);
            this.onlineHjælpMenuItem.Text = "Find hjælp online";
            this.onlineHjælpMenuItem.Click += new EventHandler(this.OnlineHjælpMenuItem_Click);
            // 
            // hjælpToolStripMenuItem
            // 
            this.hjælpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.onlineHjælpMenuItem,
                this.omPOCKlientToolStripMenuItem,
                this.nemHandelValideringToolStripMenuItem,
                this.nemHandelsregisteretToolStripMenuItem});
            this.hjælpToolStripMenuItem.Name = "hjælpToolStripMenuItem";
            this.hjælpToolStripMenuItem.Size = new Size(51, 20);
            this.hjælpToolStripMenuItem.Text = "Hjælp";
            // 
            // omPOCKlientToolStripMenuItem
            // 
            this.omPOCKlientToolStripMenuItem.Name = "omPOCKlientToolStripMenuItem";
            this.omPOCKlientToolStripMenuItem.Size = new Size(256, 22);
            this.omPOCKlientToolStripMenuItem.Text = "Om Nemhandel Klient";
            this.omPOCKlientToolStripMenuItem.Click += new EventHandler(this.OmPOCKlientToolStripMenuItem_Click);
            // 
            // nemHandelValideringToolStripMenuItem
            // 
            this.nemHandelValideringToolStripMenuItem.Name = "nemHandelValideringToolStripMenuItem";
            this.nemHandelValideringToolStripMenuItem.Size = new Size(256, 22);
            this.nemHandelValideringToolStripMenuItem.Text = "NemHandel CheckTool";
            this.nemHandelValideringToolStripMenuItem.Click += new EventHandler(this.NemHandelValideringToolStripMenuItem_Click);
            // 
            // nemHandelsregisteretToolStripMenuItem
            // 
            this.nemHandelsregisteretToolStripMenuItem.Name = "nemHandelsregisteretToolStripMenuItem";
            this.nemHandelsregisteretToolStripMenuItem.Size = new Size(256, 22);
            this.nemHandelsregisteretToolStripMenuItem.Text = "Opslag i NemHandelRegisteret";
            this.nemHandelsregisteretToolStripMenuItem.ToolTipText = "I NemHandelRegisteret kan man se alle der er registreret til at modtage via NemHandel.";
            this.nemHandelsregisteretToolStripMenuItem.Click += new EventHandler(this.NemHandelsregisteretToolStripMenuItem_Click);
            // 
            // sendToolStripMenuItem
            // 
            this.sendToolStripMenuItem.Name = "sendToolStripMenuItem";
            this.sendToolStripMenuItem.Size = new Size(32, 19);
            // 
            // sletToolStripMenuItem1
            // 
            this.sletToolStripMenuItem1.Name = "sletToolStripMenuItem1";
            this.sletToolStripMenuItem1.Size = new Size(32, 19);
            // 
            // visToolStripMenuItem1
            // 
            this.visToolStripMenuItem1.Name = "visToolStripMenuItem1";
            this.visToolStripMenuItem1.Size = new Size(32, 19);
            // 
            // udskrivToolStripMenuItem
            // 
            this.udskrivToolStripMenuItem.Name = "udskrivToolStripMenuItem";
            this.udskrivToolStripMenuItem.Size = new Size(32, 19);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 24);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.BackColor = SystemColors.GrayText;
            this.splitContainer1.Panel1.Controls.Add(this.panel2);
            this.splitContainer1.Panel2.Controls.Add(this.panel3);
            this.splitContainer1.Size = new Size(1008, 516);
            this.splitContainer1.SplitterDistance = 250;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.messageFolderTreeView);
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(250, 516);
            this.panel2.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.BackColor = SystemColors.InactiveCaption;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(250, 28);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = SystemColors.ActiveCaptionText;
            this.label1.Location = new Point(3, 7);
            this.label1.Name = "label1";
            this.label1.Size = new Size(105, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "Dokumentmapper";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.messagesListView);
            this.panel3.Controls.Add(this.messageToolStrip);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(757, 516);
            this.panel3.TabIndex = 1;
            // 
            // lblStatusBar
            // 
            this.lblStatusBar.Name = "lblStatusBar";
            this.lblStatusBar.Size = new Size(0, 17);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new ToolStripItem[] {
                this.lblStatusBar,
                this.tsslDocumentsCount,
                this.tsslDocumentsCountName,
                this.ddbRestartService});
            this.statusStrip.Location = new Point(0, 540);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new Size(1008, 22);
            this.statusStrip.TabIndex = 0;
            this.statusStrip.Text = "statusStrip1";
            // 
            // tsslDocumentsCount
            // 
            this.tsslDocumentsCount.Name = "tsslDocumentsCount";
            this.tsslDocumentsCount.Size = new Size(13, 17);
            this.tsslDocumentsCount.Text = "0";
            // 
            // tsslDocumentsCountName
            // 
            this.tsslDocumentsCountName.Name = "tsslDocumentsCountName";
            this.tsslDocumentsCountName.Size = new Size(72, 17);
            this.tsslDocumentsCountName.Text = "dokumenter";
            // 
            // ddbRestartService
            // 
            this.ddbRestartService.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.ddbRestartService.ImageTransparentColor = Color.Magenta;
            this.ddbRestartService.Name = "ddbRestartService";
            this.ddbRestartService.Size = new Size(13, 20);
            this.ddbRestartService.Text = "toolStripDropDownButton1";
            this.ddbRestartService.Visible = false;
            // 
            // helpProvider
            // 
            this.helpProvider.HelpNamespace = "";
            // 
            // messageFolderTreeView
            // 
            this.messageFolderTreeView.Dock = DockStyle.Fill;
            this.messageFolderTreeView.Location = new Point(0, 28);
            this.messageFolderTreeView.Name = "messageFolderTreeView";
            this.messageFolderTreeView.Size = new Size(250, 488);
            this.messageFolderTreeView.TabIndex = 0;
            // 
            // messagesListView
            // 
            this.messagesListView.Dock = DockStyle.Fill;
            this.messagesListView.Location = new Point(0, 28);
            this.messagesListView.Name = "messagesListView";
            this.messagesListView.Size = new Size(757, 488);
            this.messagesListView.TabIndex = 0;
            // 
            // messageToolStrip
            // 
            this.messageToolStrip.Dock = DockStyle.Top;
            this.messageToolStrip.Location = new Point(0, 0);
            this.messageToolStrip.Name = "messageToolStrip";
            this.messageToolStrip.Size = new Size(757, 28);
            this.messageToolStrip.TabIndex = 0;
            // 
            // messageFunctionsToolStripMenuItem
            // 
            this.messageFunctionsToolStripMenuItem.Name = "messageFunctionsToolStripMenuItem";
            this.messageFunctionsToolStripMenuItem.ShortcutKeyDisplayString = "F";
            this.messageFunctionsToolStripMenuItem.ShortcutKeys = Keys.Alt | Keys.F;
            this.messageFunctionsToolStripMenuItem.Size = new Size(76, 20);
            this.messageFunctionsToolStripMenuItem.Text = "Funktioner";
            this.messageFunctionsToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1008, 562);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.pocMenuStrip);
            this.HelpButton = true;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.pocMenuStrip;
            this.MinimumSize = new Size(500, 400);
            this.Name = "MainForm";
            this.Text = "NemHandel Klient " + VersionHelper.MarketingVersion + " (udgivet af ZENLALIN A/S)";
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            this.Shown += new EventHandler(this.MainForm_Shown);
            this.pocMenuStrip.ResumeLayout(false);
            this.pocMenuStrip.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
